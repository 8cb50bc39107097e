/*
 * Loads a motion-simulation add-in into Inventor, but only after a licence check passes, and then
 * keeps an extra "INxMotionEnvironment" environment and its command bar in step with what the user
 * is doing. Once the check passes, LoadINMotionAddin fills the static state on InventorButton and
 * builds twenty-four button wrappers. Seven of them go on the add-in's command bar and seventeen
 * into the context-menu command category, and the method then hooks user-interface and application
 * events. The event handlers keep one MotionSessionClass per assembly in
 * InventorButton.MotionSessionClassList: they create it when the environment is entered, save its
 * data before a save, and remove it when its document closes. They also add or remove the
 * environment in the parallel environments list as documents change. Deactivate undoes the hooks
 * and releases the Inventor object, and the COM registration functions write or clear the class's
 * CLSID keys under HKEY_CLASSES_ROOT.
 */
namespace INMotion2009Addin
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    using Microsoft.Win32;

    using Inventor;
    using Attribute = System.Attribute;

    using stdole;

    using INMotion2009Project;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// This is the primary AddIn Server class that implements the ApplicationAddInServer interface
    /// that all Inventor AddIns are required to implement. The communication between Inventor and
    /// the AddIn is via the methods on this interface.
    /// </summary>
    [GuidAttribute("4bd62358-648c-41fd-a81e-8a6e335db9c4")]
    public partial class StandardAddInServer : ApplicationAddInServer
    {
        #region Private Variables

        /// <summary>
        /// Set from the add-in site in LoadINMotionAddin and also handed to InventorButton;
        /// Deactivate releases it with Marshal.ReleaseComObject and then clears it.
        /// </summary>
        private Inventor.Application m_inventorApplication;
        /// <summary>
        /// Braced GUID string built by AddInGuid from this class's GuidAttribute; it is the client
        /// id given to every button, the command bar and the environment.
        /// </summary>
        private string addInCLSIDString;
        /// <summary>
        /// Button wrappers created in LoadINMotionAddin; their ButtonDefinition is what gets placed
        /// on the command bar or in the context-menu category.
        /// </summary>
        private MotionBrowserShowButton m_motionBrowserShowButton;
        private DeleteTracesButton m_deleteTracesButton;
        private ShowSimulationAndPlaybackDeckButton m_showSimulationAndPlaybackButton;
        private ShowGravitySettingsButton m_showGravitySettingsPanelButton;
        private EditMarkerSizeButton m_editMarkerSizePanelButton;
        private ShowINMotionHelpButton m_showINMotionHelpButton;
        private ShowAboutINMotionButton m_showAboutINMotionButton;
        private SetRotationButton m_setRotationButton;
        private ShowPlotButton m_showPlotButton;
        private DeletePlotButton m_deletePlotButton;
        private SetTranslationButton m_setTranslationButton;
        private TraceSettingsButton m_traceSettingsButton;
        private ShowMarkerButton m_showMarkerButton;
        private HideMarkerButton m_hideMarkerButton;
        private ShowForceTorqueGraphButton m_showForceTorqueGraphButton;
        private AddJointForceButton m_addJointForceButton;
        private AddJointLinearSpringButton m_addJointLinearSpringButton;
        private AddJointLinearDamperButton m_addJointLinearDamperButton;
        private AddJointTorqueButton m_addJointTorqueButton;
        private AddJointRotarySpringButton m_addJointRotarySpringButton;
        private AddJointRotaryDamperButton m_addJointRotaryDamperButton;
        private DeleteDynamicPropertyButton m_deleteDynamicPropertyButton;
        private DeleteMotionButton m_deleteMotionButton;
        private AllowZRotationButton m_allowZRotationButton;

        /// <summary>
        /// Kept as fields so that Deactivate can unhook the same event sources that
        /// LoadINMotionAddin hooked.
        /// </summary>
        private UserInterfaceEvents m_userInterfaceEvents;
        private ApplicationEvents m_applicationEvents;

        /// <summary>
        /// Stays null when the licence check fails, which is how Deactivate tells that nothing was
        /// loaded.
        /// </summary>
        private UserInterfaceManager m_userInterfaceManager;
        /// <summary>
        /// Set either by Environments.Add in CreateINMotionEnvironment or by the by-name lookup in
        /// CheckAndAddINMotionEnvironmentInParallelEnvironments.
        /// </summary>
        private Inventor.Environment inMotionEnvironment;
        /// <summary>
        /// The reset-command-bars handler is kept as a field so that Deactivate can remove the
        /// exact delegate instance that was added.
        /// </summary>
        private UserInterfaceEventsSink_OnResetCommandBarsEventHandler UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks></remarks>
        public StandardAddInServer()
        {
        }

        #endregion

        #region ApplicationAddInServer Members

        /// <summary>
        /// This method can be called by Inventor for four different reasons:
        ///
        ///  o Inventor is loading the AddIn.
        ///  o The user has double clicked the AddIn in the Add-In Manager dialog and chosen
        ///    to load the AddIn this session and in future sessions.
        ///  o The user has chosen to load the AddIn from the Add-In Manager dialog for this session only.
        ///  o The user has chosen to load a user interface extension
        ///    (this happens automatically the first time this AddIn is loaded).
        ///
        /// </summary>
        /// <param name="addInSiteObject">
        /// Object used for controlling the AddIn.
        /// </param>
        /// <param name="firstTime">
        /// Defines why the method is being called. If it is being called from a user interface extension
        /// (installing the custom ribbon UI) it will be called twice; firstTime is true the first time
        /// it is called and false the second time when Inventor is loading the AddIn.
        /// </param>
        /// <remarks></remarks>
        public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // Everything the add-in sets up happens behind this gate; if neither check passes, the
            // fields stay null and Deactivate returns at once.
            CheckVeldatixActivation(addInSiteObject, firstTime);
        }
        private void CheckVeldatixActivation(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            DkBuild dreamKeyActivation = new DkBuild();
            bool IsActivationTrue = dreamKeyActivation.CheckDreamKey();
            // A passing first check loads the add-in, and the return keeps the second check from
            // also running.
            if (IsActivationTrue == true)
            {
                LoadINMotionAddin(addInSiteObject, firstTime);
                return;
            }
            // Reached only when the first check fails; the add-in loads if runDreamKey returns
            // true, and otherwise Activate ends with nothing loaded.
            bool runDreamKey = dreamKey.runDreamKey();
            if (runDreamKey == true)
            {
                LoadINMotionAddin(addInSiteObject, firstTime);
            }
        }

        /// <summary>This method will be called when Inventor unloads an application Add-In for any reason. The server should break any circular references,
        /// release any Inventor objects that it may be holding, and unhook from any events it may be hooked into. 
        /// On return, Inventor normally releases all references to the Add-In.</summary>
        /// <remarks></remarks>
        public void Deactivate()
        {
            // Nothing was loaded when the licence check failed
            if (m_userInterfaceManager == null) return;

            // Check whether the current active environment is Motion environment
            if (m_userInterfaceManager.ActiveEnvironment.InternalName == "INxMotionEnvironment")
            {
                // When the add-in unloads while the motion environment is active, only the
                // assembly model browser pane is restored and the method returns, so none of the
                // cleanup below runs on this path.
                MotionSessionClass motion_session = InventorButton.GetMotionSessionClass();
                motion_session.RestoreAssemblyModelBrowserPane();
                return;
            }

            // The remaining cleanup runs in order inside one try, so an exception in any step
            // skips every step after it and is shown in the message box below.
            try
            {

                // Runs first, while m_userInterfaceManager is still set; that method reads the
                // field, and the field is cleared a few lines down.
                RemoveINMotionEnvironmentFromParallelEnvironments();

                // UserInterfaceEvents Sink is released from environment change event
                m_userInterfaceEvents.OnResetCommandBars -= UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
                // A new delegate instance is enough for removal here, because delegate equality
                // compares the target object and the method, so it matches the instance added in
                // LoadINMotionAddin.
                m_userInterfaceEvents.OnResetEnvironments -= new UserInterfaceEventsSink_OnResetEnvironmentsEventHandler(UserInterfaceEvents_OnResetEnvironments);
                m_userInterfaceEvents.OnEnvironmentChange -= new UserInterfaceEventsSink_OnEnvironmentChangeEventHandler(m_userInterfaceEvents_OnEnvironmentChange);

                // Application events
                m_applicationEvents.OnActivateDocument -= new ApplicationEventsSink_OnActivateDocumentEventHandler(m_applicationEvents_OnActivateDocument);
                // Each application event is unhooked with the same handler method it was hooked
                // with in LoadINMotionAddin.
                m_applicationEvents.OnNewEditObject -= new ApplicationEventsSink_OnNewEditObjectEventHandler(m_applicationEvents_OnNewEditObject);
                m_applicationEvents.OnTerminateDocument -= new ApplicationEventsSink_OnTerminateDocumentEventHandler(m_applicationEvents_OnTerminateDocument);
                m_applicationEvents.OnCloseDocument -= new ApplicationEventsSink_OnCloseDocumentEventHandler(m_applicationEvents_OnCloseDocument);
                m_applicationEvents.OnSaveDocument -= new ApplicationEventsSink_OnSaveDocumentEventHandler(m_applicationEvents_OnSaveDocument);
                // The events object is cleared only after all five handlers are detached from it.
                m_applicationEvents = null;

                // Dropping these references leaves the class holding no Inventor user-interface
                // objects before the application object is released.
                UserInterfaceEventsSink_OnResetCommandBarsEventDelegate = null;
                m_userInterfaceEvents = null;
                m_userInterfaceManager = null;
                inMotionEnvironment = null;

                // Each open session is told to quit before the shared list is dropped; the list
                // was created by InstantiateMotionClassList during loading.
                foreach (MotionSessionClass motion_sessionClass in InventorButton.MotionSessionClassList)
                {
                    motion_sessionClass.QuitCADSM();
                }

                // After the temporary directories are removed, the static InventorButton state is
                // cleared so that no static field keeps the Inventor application or the
                // main-window wrapper alive.
                InventorButton.DeleteAVIDirectories();
                InventorButton.MotionSessionClassList = null;
                InventorButton.InventorApplication = null;
                InventorButton.WindowsWrapperForForm = null;

                // ReleaseComObject gives up this wrapper's hold on the Inventor application; the
                // finalizer wait and the forced collection then run after every field has been
                // cleared, so wrappers nothing references any more can be reclaimed before
                // Inventor drops the add-in.
                Marshal.ReleaseComObject(m_inventorApplication);
                m_inventorApplication = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception e)
            {
                // The full exception text, stack included, is shown to the user instead of being
                // passed back to Inventor.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>This method will be called to notify the AddIn that an Inventor command that was added by the AddIn has been clicked.
        /// The CommandID assigned by Inventor to the particular command, which was originally
        /// assigned to the command when it was added with the Add method on the ControlDefinitions collection.
        ///
        /// Note: This method is called for button clicks in the new ribbon interface.
        /// </summary>
        /// <param name="commandID">Supplies the CommandID assigned to the command by Inventor when the <see cref="ControlDefinitions.AddButtonDefinition"/>
        /// method was called.</param>
        /// <remarks></remarks>
        public void ExecuteCommand(int commandID)
        {
        }

        /// <summary>
        /// This property is not currently used by Inventor and does not have to return any specific object.
        /// </summary>
        /// <remarks>This property is not currently used by Inventor, but will be in the future and will enable any AddIns implementing the
        /// object that is returned from this method to automate the entire Inventor client.</remarks>
        public object Automation
        {
            // Always null: the add-in exposes no automation object.
            get { return null; }
        }

        #endregion

        #region User Interface Event Handlers

        /// <summary>
        /// Add the Add-In Buttons to the motion command bar.
        /// </summary>
        /// <param name="commandBars"></param>
        /// <param name="context"></param>
        /// <remarks></remarks>
        private void UserInterfaceEvents_OnResetCommandBars(ObjectsEnumerator commandBars, NameValueMap context)
        {
            // Inventor raises this when the user interface is reset, and the add-in's command bar
            // has to be filled again at that point.
            try
            {
                // Inventor collections are 1-based, so the loop runs from 1 up to and including
                // Count.
                for (int i = 1; i <= commandBars.Count; i++)
                {
                    CommandBar commandBar = (CommandBar)commandBars[i];
                    // Only the add-in's own bar, found by its internal name, is refilled, with the
                    // same seven buttons in the same order used when the bar is first created in
                    // LoadINMotionAddin; break stops at the first match.
                    if ((commandBar.InternalName == "INMotion2009:StandardAddInServer:MotionAddInCommandBar"))
                    {
                        commandBar.Controls.AddButton(m_showSimulationAndPlaybackButton.ButtonDefinition, 0, false);
                        commandBar.Controls.AddButton(m_showGravitySettingsPanelButton.ButtonDefinition, 0, false);
                        commandBar.Controls.AddButton(m_editMarkerSizePanelButton.ButtonDefinition, 0, false);

                        commandBar.Controls.AddButton(m_motionBrowserShowButton.ButtonDefinition, 0, false);
                        commandBar.Controls.AddButton(m_deleteTracesButton.ButtonDefinition, 0, false);

                        commandBar.Controls.AddButton(m_showINMotionHelpButton.ButtonDefinition, 0, false);
                        commandBar.Controls.AddButton(m_showAboutINMotionButton.ButtonDefinition, 0, false);

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures, for example if a button field is still null, are reported in a message
                // box and do not reach Inventor.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// This event is fired whenever a context is generated. It allows you to update the 
        /// command bars and environment information
        /// </summary>
        /// <param name="environments"></param>
        /// <param name="context"></param>
        /// <remarks></remarks>
        private void UserInterfaceEvents_OnResetEnvironments(ObjectsEnumerator environments, NameValueMap context)
        {

            try
            {
                // Scans the environments being reset for the motion environment by its internal
                // name.
                for (int i = 1; i <= environments.Count; i++)
                {
                    Inventor.Environment environment = (Inventor.Environment)environments[i];
                    if ((environment.InternalName == "INxMotionEnvironment"))
                    {
                        // Puts the add-in's command bar back on the motion environment's panel bar
                        // list; if no bar has that internal name, the indexer throws and the catch
                        // below reports it.
                        environment.PanelBar.CommandBarList.Add(m_inventorApplication.UserInterfaceManager.CommandBars["INMotion2009:StandardAddInServer:MotionAddInCommandBar"]);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// For example, when the normal assembly environment is changed to the INMotion environment.
        /// This occurs when IN-Motion tab is clicked
        /// </summary>
        /// <param name="Environment"></param>
        /// <param name="EnvironmentState"></param>
        /// <param name="BeforeOrAfter"></param>
        /// <param name="Context"></param>
        /// <param name="HandlingCode"></param>
        /// <remarks></remarks>
        private void m_userInterfaceEvents_OnEnvironmentChange(Inventor.Environment Environment, EnvironmentStateEnum EnvironmentState, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Assigned before any test because the out parameter must be set on every path,
            // including the early return inside the catch.
            HandlingCode = HandlingCodeEnum.kEventHandled;

            // The non-short-circuit & evaluates all three comparisons, which is harmless here
            // since none has side effects; this branch acts only just before the motion
            // environment is activated.
            if (Environment.InternalName == "INxMotionEnvironment" & EnvironmentState == EnvironmentStateEnum.kActivateEnvironmentState & BeforeOrAfter == EventTimingEnum.kBefore)
            {

                // The application field is null when the add-in was not loaded, and then entering
                // the environment does nothing.
                if (m_inventorApplication != null)
                {
                    // A null result means the active assembly has no session yet, so one is built;
                    // otherwise the existing one is refreshed.
                    MotionSessionClass motion_sessionClass = InventorButton.GetMotionSessionClass();

                    if (motion_sessionClass == null)
                    {
                        // The splash form covers session construction; if the constructor throws,
                        // the error is shown, the splash is closed and the handler returns without
                        // adding anything to the list.
                        InventorButton.SplashFormStart();
                        try
                        {
                            motion_sessionClass = new MotionSessionClass(m_inventorApplication);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.ToString());
                            InventorButton.SplashFormClose();
                            return;
                        }

                        // Once the session is in the shared list, GetMotionSessionClass can find
                        // it, and the close, terminate and save handlers can reach it.
                        InventorButton.MotionSessionClassList.Add(motion_sessionClass);

                        motion_sessionClass.UpdateMotionBrowser();
                    }
                    else
                    {
                        // An existing session only refreshes its occurrence and constraint nodes
                        // instead of being rebuilt.
                        motion_sessionClass.RefreshOccurrencesAndConstraintsNodes();
                    }
                    // Both paths make sure the environment is listed among the parallel
                    // environments.
                    CheckAndAddINMotionEnvironmentInParallelEnvironments();
                }
            }

            else if (Environment.InternalName == "INxMotionEnvironment" & EnvironmentState == EnvironmentStateEnum.kSuspendEnvironmentState & BeforeOrAfter == EventTimingEnum.kBefore)
            {
                // Just before the environment is suspended, the assembly model browser pane is
                // restored; this expects the session made when the environment was activated to be
                // found.
                MotionSessionClass motion_session = InventorButton.GetMotionSessionClass();
                motion_session.RestoreAssemblyModelBrowserPane();
            }
        }


        #endregion

        #region Application Event Handlers

        private void m_applicationEvents_OnActivateDocument(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Runs for both timings. Example: activating a part removes the environment from the
            // parallel list, and switching back to an assembly adds it again.
            if (((Document)DocumentObject).DocumentType != DocumentTypeEnum.kAssemblyDocumentObject)
            {
                RemoveINMotionEnvironmentFromParallelEnvironments();
            }
            else
            {
                CheckAndAddINMotionEnvironmentInParallelEnvironments();
            }
            // Set after the work here, which is allowed because nothing in this handler returns
            // early.
            HandlingCode = HandlingCodeEnum.kEventHandled;
        }


        private void m_applicationEvents_OnNewEditObject(object EditObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventHandled;
            // Acts only after the edit target has changed, so the context already names the new
            // active document.
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                try
                {
                    // Both casts throw when either object is not an assembly, for example when a
                    // part is edited in place, and the catch then removes the environment.
                    AssemblyDocument active_doc = (AssemblyDocument)Context.get_Value("ActiveDocument");
                    AssemblyDocument edit_doc = (AssemblyDocument)EditObject;

                    // Compares references: the environment is offered only when the edit target is
                    // the active assembly itself, and is removed while a sub-assembly is being
                    // edited in place.
                    if (active_doc == edit_doc)
                    {
                        CheckAndAddINMotionEnvironmentInParallelEnvironments();
                    }
                    else
                    {
                        RemoveINMotionEnvironmentFromParallelEnvironments();
                    }
                }
                catch
                {
                    RemoveINMotionEnvironmentFromParallelEnvironments();
                }
            }
        }

        /// <summary>
        /// Every entry whose internal name matches is removed by its 1-based index. Any exception,
        /// such as one from a null m_userInterfaceManager, is swallowed, so this is called freely
        /// from the event handlers and Deactivate.
        /// </summary>
        private void RemoveINMotionEnvironmentFromParallelEnvironments()
        {
            try
            {
                EnvironmentList environments = m_userInterfaceManager.ParallelEnvironments;
                for (int i = 1; i <= environments.Count; i++)
                {
                    if (environments[i].InternalName == "INxMotionEnvironment")
                    {
                        m_userInterfaceManager.ParallelEnvironments.Remove(i);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only assembly documents, and only before they terminate, have their sessions dropped.
        /// </summary>
        private void m_applicationEvents_OnTerminateDocument(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventHandled;
            if (((Document)DocumentObject).DocumentType == DocumentTypeEnum.kAssemblyDocumentObject & BeforeOrAfter == EventTimingEnum.kBefore)
            {
                // ToArray takes a snapshot, so RemoveMotionSessionClass can change the shared list
                // while the loop runs; every session whose DocumentName equals the document's full
                // file name is removed.
                foreach (MotionSessionClass motion_sessionClass in InventorButton.MotionSessionClassList.ToArray())
                {
                    if (motion_sessionClass.DocumentName == ((Document)DocumentObject).FullFileName)
                    {
                        InventorButton.RemoveMotionSessionClass(motion_sessionClass);
                    }
                }
            }
        }


        /// <summary>
        /// Does the same matching and removal as the terminate handler, for the close event.
        /// </summary>
        private void m_applicationEvents_OnCloseDocument(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventHandled;
            if (((Document)DocumentObject).DocumentType == DocumentTypeEnum.kAssemblyDocumentObject & BeforeOrAfter == EventTimingEnum.kBefore)
            {
                // Iterates a snapshot of the list for the same reason as above, so removals inside
                // the loop are allowed.
                foreach (MotionSessionClass motion_sessionClass in InventorButton.MotionSessionClassList.ToArray())
                {
                    if (motion_sessionClass.DocumentName == ((Document)DocumentObject).FullFileName)
                    {
                        InventorButton.RemoveMotionSessionClass(motion_sessionClass);
                    }
                }
            }
        }

        /// <summary>
        /// Before an assembly is saved, the add-in's data from the session GetMotionSessionClass
        /// returns is saved as well; when there is no session, the save goes on without it.
        /// </summary>
        private void m_applicationEvents_OnSaveDocument(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventHandled;
            if (((Document)DocumentObject).DocumentType == DocumentTypeEnum.kAssemblyDocumentObject & BeforeOrAfter == EventTimingEnum.kBefore)
            {
                MotionSessionClass motion_session = InventorButton.GetMotionSessionClass();
                if (motion_session != null)
                {
                    motion_session.SaveINMotionData();
                }
            }
        }

        #endregion


        /// <summary>
        /// Linear search by internal name with no early exit, so the last matching bar is returned;
        /// null comes back when none matches.
        /// </summary>
        private CommandBar GetMotionAddInCommandBar()
        {
            CommandBar motionAddInCommandBar = null;

            CommandBars commandBars = m_userInterfaceManager.CommandBars;

            for (int i = 1; i <= commandBars.Count; i++)
            {
                if (commandBars[i].InternalName == "INMotion2009:StandardAddInServer:MotionAddInCommandBar")
                {
                    motionAddInCommandBar = commandBars[i];
                }
            }
            return motionAddInCommandBar;
        }


        /// <summary>
        /// Creates the motion environment, gives it the add-in's command bar, copies the assembly
        /// environment's menu bar and toolbar into it, and lists it as a parallel environment.
        /// </summary>
        private void CreateINMotionEnvironment(CommandBar motionAddInCommandBar, string addInCLSIDString, IPictureDisp iPictureDisp_am)
        {
            try
            {
                // The assembly environment is looked up first because its default menu bar and
                // toolbar are copied into the new environment below.
                Inventor.Environment assembly_environment = m_userInterfaceManager.Environments["AMxAssemblyEnvironment"];
                try
                {
                    // The same picture is passed for both icon arguments; if Add throws, the catch
                    // below falls back to the by-name lookup, which sets inMotionEnvironment only
                    // if the environment is not already in the parallel list.
                    inMotionEnvironment = (Inventor.Environment)m_userInterfaceManager.Environments.Add("IN-Motion", "INxMotionEnvironment", addInCLSIDString, iPictureDisp_am, iPictureDisp_am);
                }
                catch
                {
                    CheckAndAddINMotionEnvironmentInParallelEnvironments();
                }

                // The add-in's command bar becomes the panel bar default, so opening the
                // environment shows the seven add-in buttons.
                inMotionEnvironment.PanelBar.DefaultCommandBar = motionAddInCommandBar;
                inMotionEnvironment.DefaultMenuBar = assembly_environment.DefaultMenuBar;
                inMotionEnvironment.DefaultToolBar = assembly_environment.DefaultToolBar;


                // Makes sure the environment is in the parallel list; this call does nothing when
                // the fallback above has already added it.
                CheckAndAddINMotionEnvironmentInParallelEnvironments();
            }
            catch (Exception e)
            {
                // Any failure in the lookup or setup is shown in a message box and does not reach
                // the caller.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Returns true when any of Inventor's environments has the motion environment's internal
        /// name, without stopping at the first match.
        /// </summary>
        private bool CheckINMotionEnvironment()
        {
            Inventor.Environment INMotionEnvironment = null;
            Inventor.Environments environments = m_userInterfaceManager.Environments;

            for (int i = 1; i <= environments.Count; i++)
            {
                if (environments[i].InternalName == "INxMotionEnvironment")
                {
                    INMotionEnvironment = environments[i];
                }
            }

            if (INMotionEnvironment != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for the motion environment in the parallel list and, only when it is absent,
        /// fetches it by internal name, stores it in inMotionEnvironment and adds it. This keeps
        /// the list free of a second copy when several handlers call it in turn. It has no try, so
        /// a failed lookup throws to the caller.
        /// </summary>
        private void CheckAndAddINMotionEnvironmentInParallelEnvironments()
        {
            Inventor.Environment INMotionEnvironment = null;
            EnvironmentList parallelEnvironments = m_userInterfaceManager.ParallelEnvironments;

            for (int i = 1; i <= parallelEnvironments.Count; i++)
            {
                if (parallelEnvironments[i].InternalName == "INxMotionEnvironment")
                {
                    INMotionEnvironment = parallelEnvironments[i];
                }
            }

            if (INMotionEnvironment == null)
            {
                inMotionEnvironment = (Inventor.Environment)m_userInterfaceManager.Environments["INxMotionEnvironment"];
                m_userInterfaceManager.ParallelEnvironments.Add(inMotionEnvironment);
            }
        }


        /// <summary>
        /// Walks every command category and returns the last one whose internal name matches, or
        /// null when none does.
        /// </summary>
        private CommandCategory GetContextMenuCategory()
        {
            CommandCategories comCatCol = m_inventorApplication.CommandManager.CommandCategories;
            System.Collections.IEnumerator myEnumerator = comCatCol.GetEnumerator();
            CommandCategory return_cc = null;
            while (myEnumerator.MoveNext() == true)
            {
                CommandCategory cc = (CommandCategory)myEnumerator.Current;
                if (cc.InternalName == "fwxcontextmenucategory")
                {
                    return_cc = cc;
                }
            }
            return return_cc;
        }

        #region Copy Registry Infor 
        /// <summary>
        /// Called by COM registration with this class's Type; it writes the keys under
        /// HKEY_CLASSES_ROOT\CLSID\{guid} that describe the add-in to Inventor.
        /// </summary>
        [ComRegisterFunction()]
        public static void Register(Type t)
        {
            RegistryKey registryKey = Registry.ClassesRoot;
            RegistryKey subKey = null;
            RegistryKey haddinKey = null;
            try
            {

                // The subkey name joins "CLSID\" with the braced GUID from AddInGuid, for example
                // CLSID\{4bd62358-648c-41fd-a81e-8a6e335db9c4}.
                subKey = registryKey.CreateSubKey("CLSID\\" + AddInGuid(t));
                subKey.SetValue(null, "INMotion2009Addin");

                //Add the CATID subkey.
                haddinKey = subKey.CreateSubKey("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}");
                // The category key is created only so that it exists; it has no values and is
                // closed at once.
                haddinKey.Close();

                //Add the Settings subkey.
                haddinKey = subKey.CreateSubKey("Settings");
                // Every Settings value except Version is written as a string; Version is written
                // from an int, so the registry stores it as a DWORD.
                haddinKey.SetValue("AddInType", "Standard");
                haddinKey.SetValue("LoadOnStartUp", "1");
                haddinKey.SetValue("SupportedSoftwareVersionEqualTo", "13..");
                haddinKey.SetValue("Version", 4);
                haddinKey.Close();

                haddinKey = subKey.CreateSubKey("Description");
                // The handle for the Description key is closed in the finally block.
                haddinKey.SetValue(null, "Motion Simulation Addin for Autodesk Inventor");
            }
            catch
            {
                // Registration failures do not throw to the caller; they are reported only through
                // a failed Trace assertion.
                Trace.Assert(false);
            }
            finally
            {
                // The finally block closes whatever keys were opened, whether registration
                // succeeded or failed.
                if (haddinKey != null) haddinKey.Close();
                if (subKey != null) subKey.Close();
                if (registryKey != null) registryKey.Close();
            }
        }

        /// <summary>
        /// Called by COM unregistration; it clears only what Register wrote under the CLSID key and
        /// leaves the key itself in place.
        /// </summary>
        [ComUnregisterFunction()]
        public static void Unregister(Type t)
        {
            RegistryKey registryKey = Registry.ClassesRoot;
            RegistryKey subKey = null;

            try
            {
                registryKey = Registry.ClassesRoot;
                // Opened writable, because the default value is overwritten and subtrees are
                // deleted below.
                subKey = registryKey.OpenSubKey("CLSID\\" + AddInGuid(t), true);
                // Blanks the default value and then deletes the three subtrees that Register
                // created. If the key or a subtree is missing, the exception is swallowed and the
                // steps after it are skipped.
                subKey.SetValue(null, "");
                subKey.DeleteSubKeyTree("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}");
                subKey.DeleteSubKeyTree("Settings");
                subKey.DeleteSubKeyTree("Description");
            }
            catch 
            {
            }
            finally
            {
                // The finally block closes the handles opened for unregistration, whether the
                // steps above succeeded or not.
                if (subKey != null) subKey.Close();
                if (registryKey != null) registryKey.Close();
            }
        }

        /// <summary>
        /// Reads the GuidAttribute declared directly on the type (inherit is false) and wraps it in
        /// braces; if there is no attribute, indexing the empty array throws and the empty string
        /// is returned.
        /// </summary>
        private static string AddInGuid(Type t)
        {
            string guidValue = "";
            try
            {
                Attribute[] attributes = (Attribute[])t.GetCustomAttributes(typeof(GuidAttribute), false);
                GuidAttribute guidAttribute = ((GuidAttribute)(attributes[0]));
                guidValue = "{" + guidAttribute.Value.ToString() + "}";
            }
            catch 
            {
            }
            return guidValue;
        }
        #endregion
    }
    public partial class StandardAddInServer
    {
        /// <summary>
        /// Loads the add-in once the licence check has passed: the buttons, the context-menu commands,
        /// the event handlers, and the first time the IN-Motion command bar and environment.
        /// </summary>
        private void LoadINMotionAddin(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // Any exception during loading is reported at the end of the method, and every step
            // after the failing one is skipped, which can leave the add-in partly set up.
            try
            {
                // The application and user-interface manager are stored first, because every later
                // step and handler reads them.
                m_inventorApplication = addInSiteObject.Application;
                m_userInterfaceManager = m_inventorApplication.UserInterfaceManager;
                addInCLSIDString = AddInGuid(this.GetType());

                // The static InventorButton state is filled in before any event is hooked, because
                // the handlers and Deactivate read MotionSessionClassList and call
                // GetMotionSessionClass.
                InventorButton.InventorApplication = m_inventorApplication;
                InventorButton.ClientId = addInCLSIDString;
                InventorButton.InstantiateMotionClassList();
                // Wraps Inventor's main window handle so that the add-in's forms can use it.
                InventorButton.WindowsWrapperForForm = new WindowsWrapperForForm(m_inventorApplication.MainFrameHWND);

                //Buttons
                m_showSimulationAndPlaybackButton = new ShowSimulationAndPlaybackDeckButton("Simulation and Playback", "INMotion2009:StandardAddInServer:ShowSimulationAndPlaybackDeckButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Simulates and plays back the motion", "Simulation and Playback", ButtonDisplayEnum.kAlwaysDisplayText);
                // These first seven buttons (simulation, gravity, marker size, browser, delete
                // traces, help, about) are the ones placed on the command bar below and again in
                // the reset handler.
                m_showGravitySettingsPanelButton = new ShowGravitySettingsButton("Gravity", "INMotion2009:StandardAddInServer:ShowGravitySettingsButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Gravity of the simulation", "Gravity", ButtonDisplayEnum.kAlwaysDisplayText);
                m_editMarkerSizePanelButton = new EditMarkerSizeButton("Marker Size", "INMotion2009:StandardAddInServer:EditMarkerSizeButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Size and highlight of the markers", "Marker Size", ButtonDisplayEnum.kAlwaysDisplayText);
                m_motionBrowserShowButton = new MotionBrowserShowButton("IN-Motion Browser", "INMotion2009:StandardAddInServer:MotionBrowserShowButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Shows the IN-Motion browser", "IN-Motion Browser", ButtonDisplayEnum.kAlwaysDisplayText);
                m_deleteTracesButton = new DeleteTracesButton("Delete Traces", "INMotion2009:StandardAddInServer:DeleteTracesButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Deletes the markers' traces", "Delete Traces", ButtonDisplayEnum.kAlwaysDisplayText);
                m_showINMotionHelpButton = new ShowINMotionHelpButton("Help", "INMotion2009:StandardAddInServer:ShowINMotionHelpButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "IN-Motion help", "Help", ButtonDisplayEnum.kAlwaysDisplayText);
                m_showAboutINMotionButton = new ShowAboutINMotionButton("About IN-Motion", "INMotion2009:StandardAddInServer:ShowAboutINMotionButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "About IN-Motion", "About IN-Motion", ButtonDisplayEnum.kAlwaysDisplayText);
                // From here to the last button, the seventeen definitions are added to the
                // context-menu category rather than to the command bar.
                m_setRotationButton = new SetRotationButton("Set Rotation", "INMotion2009:StandardAddInServer:SetRotationButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Sets a rotation on the joint", "Set Rotation", ButtonDisplayEnum.kAlwaysDisplayText);
                m_setTranslationButton = new SetTranslationButton("Set Translation", "INMotion2009:StandardAddInServer:SetTranslationButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Sets a translation on the joint", "Set Translation", ButtonDisplayEnum.kAlwaysDisplayText);
                m_deleteMotionButton = new DeleteMotionButton("Delete Motion", "INMotion2009:StandardAddInServer:DeleteMotionButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Deletes the motion", "Delete Motion", ButtonDisplayEnum.kAlwaysDisplayText);
                m_allowZRotationButton = new AllowZRotationButton("Allow Z Rotation", "INMotion2009:StandardAddInServer:AllowZRotationButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Allows or locks the joint's Z rotation", "Allow Z Rotation", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointForceButton = new AddJointForceButton("Add Force", "INMotion2009:StandardAddInServer:AddJointForceButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a force along the joint", "Add Force", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointTorqueButton = new AddJointTorqueButton("Add Torque", "INMotion2009:StandardAddInServer:AddJointTorqueButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a torque about the joint", "Add Torque", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointLinearSpringButton = new AddJointLinearSpringButton("Add Linear Spring", "INMotion2009:StandardAddInServer:AddJointLinearSpringButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a linear spring to the joint", "Add Linear Spring", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointLinearDamperButton = new AddJointLinearDamperButton("Add Linear Damper", "INMotion2009:StandardAddInServer:AddJointLinearDamperButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a linear damper to the joint", "Add Linear Damper", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointRotarySpringButton = new AddJointRotarySpringButton("Add Rotary Spring", "INMotion2009:StandardAddInServer:AddJointRotarySpringButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a rotary spring to the joint", "Add Rotary Spring", ButtonDisplayEnum.kAlwaysDisplayText);
                m_addJointRotaryDamperButton = new AddJointRotaryDamperButton("Add Rotary Damper", "INMotion2009:StandardAddInServer:AddJointRotaryDamperButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Adds a rotary damper to the joint", "Add Rotary Damper", ButtonDisplayEnum.kAlwaysDisplayText);
                m_deleteDynamicPropertyButton = new DeleteDynamicPropertyButton("Delete Property", "INMotion2009:StandardAddInServer:DeleteDynamicPropertyButton", CommandTypesEnum.kShapeEditCmdType,
                    addInCLSIDString, "Deletes the force, torque, spring or damper", "Delete Property", ButtonDisplayEnum.kAlwaysDisplayText);
                m_showMarkerButton = new ShowMarkerButton("Show Marker", "INMotion2009:StandardAddInServer:ShowMarkerButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Shows the marker", "Show Marker", ButtonDisplayEnum.kAlwaysDisplayText);
                m_hideMarkerButton = new HideMarkerButton("Hide Marker", "INMotion2009:StandardAddInServer:HideMarkerButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Hides the marker", "Hide Marker", ButtonDisplayEnum.kAlwaysDisplayText);
                m_traceSettingsButton = new TraceSettingsButton("Trace Settings", "INMotion2009:StandardAddInServer:TraceSettingsButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Traces the marker during playback", "Trace Settings", ButtonDisplayEnum.kAlwaysDisplayText);
                m_showPlotButton = new ShowPlotButton("Show Plot", "INMotion2009:StandardAddInServer:ShowPlotButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Plots the marker's position", "Show Plot", ButtonDisplayEnum.kAlwaysDisplayText);
                m_deletePlotButton = new DeletePlotButton("Delete Plot", "INMotion2009:StandardAddInServer:DeletePlotButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Deletes the marker's plot", "Delete Plot", ButtonDisplayEnum.kAlwaysDisplayText);
                m_showForceTorqueGraphButton = new ShowForceTorqueGraphButton("Force/Torque Graph", "INMotion2009:StandardAddInServer:ShowForceTorqueGraphButton", CommandTypesEnum.kQueryOnlyCmdType,
                    addInCLSIDString, "Graphs the force and torque", "Force/Torque Graph", ButtonDisplayEnum.kAlwaysDisplayText);

                //Context menu commands, which MotionSessionClass finds in the context menu category
                CommandCategory contextMenuCategory = GetContextMenuCategory();
                // If GetContextMenuCategory returned null, this first Add throws, and neither the
                // events nor the command bar nor the environment get set up.
                contextMenuCategory.Add(m_setRotationButton.ButtonDefinition);
                contextMenuCategory.Add(m_setTranslationButton.ButtonDefinition);
                contextMenuCategory.Add(m_deleteMotionButton.ButtonDefinition);
                contextMenuCategory.Add(m_allowZRotationButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointForceButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointTorqueButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointLinearSpringButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointLinearDamperButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointRotarySpringButton.ButtonDefinition);
                contextMenuCategory.Add(m_addJointRotaryDamperButton.ButtonDefinition);
                contextMenuCategory.Add(m_deleteDynamicPropertyButton.ButtonDefinition);
                contextMenuCategory.Add(m_showMarkerButton.ButtonDefinition);
                contextMenuCategory.Add(m_hideMarkerButton.ButtonDefinition);
                contextMenuCategory.Add(m_traceSettingsButton.ButtonDefinition);
                contextMenuCategory.Add(m_showPlotButton.ButtonDefinition);
                contextMenuCategory.Add(m_deletePlotButton.ButtonDefinition);
                contextMenuCategory.Add(m_showForceTorqueGraphButton.ButtonDefinition);

                //User interface events
                m_userInterfaceEvents = m_userInterfaceManager.UserInterfaceEvents;
                // The delegate is stored in a field before it is added so that Deactivate can
                // remove that same instance.
                UserInterfaceEventsSink_OnResetCommandBarsEventDelegate = new UserInterfaceEventsSink_OnResetCommandBarsEventHandler(UserInterfaceEvents_OnResetCommandBars);
                m_userInterfaceEvents.OnResetCommandBars += UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
                m_userInterfaceEvents.OnResetEnvironments += new UserInterfaceEventsSink_OnResetEnvironmentsEventHandler(UserInterfaceEvents_OnResetEnvironments);
                m_userInterfaceEvents.OnEnvironmentChange += new UserInterfaceEventsSink_OnEnvironmentChangeEventHandler(m_userInterfaceEvents_OnEnvironmentChange);

                //Application events
                m_applicationEvents = m_inventorApplication.ApplicationEvents;
                // These five subscriptions match the five removals in Deactivate one for one.
                m_applicationEvents.OnActivateDocument += new ApplicationEventsSink_OnActivateDocumentEventHandler(m_applicationEvents_OnActivateDocument);
                m_applicationEvents.OnNewEditObject += new ApplicationEventsSink_OnNewEditObjectEventHandler(m_applicationEvents_OnNewEditObject);
                m_applicationEvents.OnTerminateDocument += new ApplicationEventsSink_OnTerminateDocumentEventHandler(m_applicationEvents_OnTerminateDocument);
                m_applicationEvents.OnCloseDocument += new ApplicationEventsSink_OnCloseDocumentEventHandler(m_applicationEvents_OnCloseDocument);
                m_applicationEvents.OnSaveDocument += new ApplicationEventsSink_OnSaveDocumentEventHandler(m_applicationEvents_OnSaveDocument);

                // The bitmap resource is converted to an IPictureDisp, the picture type that
                // Environments.Add takes for the environment's icons.
                IPictureDisp iPictureDisp_am = Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPictureDisp(INMotionIconsLibrary.Icons.GetBMPByResourceName("INMotionIconsLibrary.am.bmp"));
                // On the first activation the command bar is created with its seven buttons and
                // then the environment is created. On later loads the environment is recreated
                // only if it is missing; otherwise it is only put back into the parallel list.
                if (firstTime)
                {
                    CommandBar motionAddInCommandBar = m_userInterfaceManager.CommandBars.Add("IN-Motion", "INMotion2009:StandardAddInServer:MotionAddInCommandBar", CommandBarTypeEnum.kRegularCommandBar, addInCLSIDString);
                    motionAddInCommandBar.Controls.AddButton(m_showSimulationAndPlaybackButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_showGravitySettingsPanelButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_editMarkerSizePanelButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_motionBrowserShowButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_deleteTracesButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_showINMotionHelpButton.ButtonDefinition, 0, false);
                    motionAddInCommandBar.Controls.AddButton(m_showAboutINMotionButton.ButtonDefinition, 0, false);
                    CreateINMotionEnvironment(motionAddInCommandBar, addInCLSIDString, iPictureDisp_am);
                }
                else if (!CheckINMotionEnvironment())
                {
                    // The environment is gone but the bar should still exist, so the existing bar
                    // is looked up by internal name; if the lookup finds none, null is passed in
                    // as the default command bar.
                    CreateINMotionEnvironment(GetMotionAddInCommandBar(), addInCLSIDString, iPictureDisp_am);
                }
                else
                {
                    CheckAndAddINMotionEnvironmentInParallelEnvironments();
                }
            }
            catch (Exception e)
            {
                // Load failures are shown to the user in a message box and not passed back to
                // Inventor.
                MessageBox.Show(e.ToString());
            }
        }
    }
}
