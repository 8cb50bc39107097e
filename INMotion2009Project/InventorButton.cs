/*
 * Abstract base for the add-in's command buttons, with shared static state and helper routines.
 * Static state (the application, client id, host window wrapper and list of motion sessions) is
 * shared by every button and must be set before any button is constructed or used: each
 * constructor registers a button definition through the application and hooks OnExecute to the
 * subclass's handler. Each motion session is tied to an assembly by its full file name, so helpers
 * can find the session of the active document and the joint behind a selected browser node. Other
 * static helpers run a splash screen on its own thread, locate install and AVI directories from
 * the registry, and check numeric text input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;

namespace INMotion2009Project
{
    public abstract class InventorButton
    {
        //Fields
        protected static Inventor.Application m_inventorApplication;
        /// <summary>
        /// Set only by CreateButtonDefinition; stays null if registration failed.
        /// </summary>
        protected Inventor.ButtonDefinition m_buttonDefinition;
        protected static string m_clientId;
        protected static WindowsWrapperForForm m_windowsWrapperForForm;

        //Add-in Class List
        protected static List<MotionSessionClass> m_motionSessionClassList;
        /// <summary>
        /// Cached session for this button, filled by SetMotionSessionClass or
        /// GetCurrentConstraintClassOfSelectedNode; GetConstraintClassOfSelectedNode reads it
        /// without refreshing.
        /// </summary>
        protected MotionSessionClass m_motionSessionClass;

        //Event Delegates
        private Inventor.ButtonDefinitionSink_OnExecuteEventHandler ButtonDefinition_OnExecuteEventDelegate;

        //Splash screen
        private static SplashScreenCmdDlg m_splashForm;
        private static Thread m_splashThread;

        //Button execute handler
        protected abstract void ButtonDefinition_OnExecute(Inventor.NameValueMap context);

        //Constructors: the button's definition in the application's ControlDefinitions, its OnExecute hooked.
        public InventorButton(string displayName, string internalName, Inventor.CommandTypesEnum commandType, string clientId, string description, string tooltip,
            System.Drawing.Icon standardIcon, System.Drawing.Icon largeIcon, Inventor.ButtonDisplayEnum buttonDisplayType)
        {
            // The icons are converted to IPictureDisp pictures, the form passed to
            // AddButtonDefinition here.
            stdole.IPictureDisp standardIconIPictureDisp = Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPictureDisp(standardIcon.ToBitmap());
            stdole.IPictureDisp largeIconIPictureDisp = Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPictureDisp(largeIcon.ToBitmap());
            CreateButtonDefinition(displayName, internalName, commandType, clientId, description, tooltip, standardIconIPictureDisp, largeIconIPictureDisp, buttonDisplayType);
        }

        public InventorButton(string displayName, string internalName, Inventor.CommandTypesEnum commandType, string clientId, string description, string tooltip,
            Inventor.ButtonDisplayEnum buttonDisplayType)
        {
            // Null icons register the button with no pictures.
            CreateButtonDefinition(displayName, internalName, commandType, clientId, description, tooltip, null, null, buttonDisplayType);
        }

        private void CreateButtonDefinition(string displayName, string internalName, Inventor.CommandTypesEnum commandType, string clientId, string description, string tooltip,
            object standardIcon, object largeIcon, Inventor.ButtonDisplayEnum buttonDisplayType)
        {
            try
            {
                // Throws if InventorApplication was not set first; the catch then shows the error
                // and the button is left without a definition or handler.
                m_buttonDefinition = m_inventorApplication.CommandManager.ControlDefinitions.AddButtonDefinition(displayName, internalName, commandType, clientId, description, tooltip, standardIcon, largeIcon, buttonDisplayType);
                m_buttonDefinition.Enabled = true;
                ButtonDefinition_OnExecuteEventDelegate = new Inventor.ButtonDefinitionSink_OnExecuteEventHandler(ButtonDefinition_OnExecute);
                m_buttonDefinition.OnExecute += ButtonDefinition_OnExecuteEventDelegate;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        //Properties
        public static Inventor.Application InventorApplication
        {
            get { return m_inventorApplication; }
            set { m_inventorApplication = value; }
        }
        public Inventor.ButtonDefinition ButtonDefinition
        {
            get { return m_buttonDefinition; }
        }
        public static string ClientId
        {
            get { return m_clientId; }
            set { m_clientId = value; }
        }
        public static WindowsWrapperForForm WindowsWrapperForForm
        {
            get { return m_windowsWrapperForForm; }
            set { m_windowsWrapperForForm = value; }
        }
        public static List<MotionSessionClass> MotionSessionClassList
        {
            get { return m_motionSessionClassList; }
            set { m_motionSessionClassList = value; }
        }
        public MotionSessionClass MotionSessionClass
        {
            get { return m_motionSessionClass; }
        }

        //Create the Motion Session class list
        public static void InstantiateMotionClassList()
        {
            m_motionSessionClassList = new List<MotionSessionClass>();
        }

        //Find and Set Current Motion Session class
        public void SetMotionSessionClass()
        {
            m_motionSessionClass = GetMotionSessionClass();
        }

        //Return current MotionSessionClass for the active document
        public static MotionSessionClass GetMotionSessionClass()
        {
            // Throws InvalidCastException when the active document is not an assembly, and the
            // loop needs InstantiateMotionClassList to have run.
            Inventor.AssemblyDocument mDocument = (Inventor.AssemblyDocument)InventorButton.m_inventorApplication.ActiveDocument;

            MotionSessionClass _motionSessionClass = null;

            //Find current MotionSessionClass for selected configuration
            foreach (MotionSessionClass _candidate in m_motionSessionClassList)
            {
                //Find current document name is a member of the class
                if (_candidate.DocumentName == mDocument.FullFileName)
                {
                    // No break, so if two sessions share a file name the last one in the list
                    // wins; null is returned when none match.
                    _motionSessionClass = _candidate;
                }
            }
            return _motionSessionClass;
        }

        //Remove MotionSessionClass from list
        public static void RemoveMotionSessionClass(MotionSessionClass _motionSessionClass)
        {
            //Quit CADSM in the process of Closing the Motion Session
            if(_motionSessionClass.CADSMClass != null)
            _motionSessionClass.QuitCADSM();
            // Remove does nothing when the session is not in the list.
            m_motionSessionClassList.Remove(_motionSessionClass);
        }

        //Show Dialog modeless task pane
        protected void ShowCommandDialog(Form _cmdDlg)
        {
            if (_cmdDlg != null)
            {
                // Both dialogs are owned by the host window wrapper and kept off the taskbar; Show
                // returns at once, while ShowDialog below blocks until the dialog closes.
                _cmdDlg.Activate();
                _cmdDlg.ShowInTaskbar = false;
                _cmdDlg.Show(m_windowsWrapperForForm);
            }
        }
        //Show Dialog modal task pane
        protected void ShowCommandDialogModal(Form _cmdDlg)
        {
            if (_cmdDlg != null)
            {
                _cmdDlg.Activate();
                _cmdDlg.ShowInTaskbar = false;
                _cmdDlg.ShowDialog(m_windowsWrapperForForm);
            }
        }

        //Return current ConstraintClass that was selected
        public ConstraintClass GetCurrentConstraintClassOfSelectedNode()
        {
            Inventor.AssemblyDocument mDocument = (Inventor.AssemblyDocument)InventorButton.m_inventorApplication.ActiveDocument;
            ConstraintClass _constraintClass = null;
            Inventor.SelectSet mSelectSet = mDocument.SelectSet;
            // Takes the first entry of the select set, so at least one item must be selected and
            // it must be a browser node definition, or this throws.
            Inventor.BrowserNodeDefinition selectedConstraint = (Inventor.BrowserNodeDefinition)mSelectSet[1];

            // Also refreshes the cached session as a side effect.
            m_motionSessionClass = GetMotionSessionClass();

            foreach (ConstraintClass _cc in m_motionSessionClass.ConstraintClassList)
            {
                // Joints are matched by browser label; with duplicate labels the last joint wins,
                // and null means no match.
                if (_cc.BrowserNode.BrowserNodeDefinition.Label == selectedConstraint.Label)
                {
                    _constraintClass = _cc;
                }
            }
            return _constraintClass;
        }

        //The joint of the selected node of the IN-Motion browser: of the node of one of its motions or
        //properties ("Rotation", "Force", "Linear Spring", ...), or of its own node.
        protected ConstraintClass GetConstraintClassOfSelectedNode()
        {
            Inventor.BrowserNodeDefinition _nodeDefinition = m_motionSessionClass.GetSelectedNodeDefinition();
            // The tooltip text tells which kind of child node was picked; for example a node whose
            // tooltip is "Force" is resolved through the force lookup, and any other text, such as
            // the joint's own node, falls to the default lookup.
            switch (_nodeDefinition.ToolTipText)
            {
                case "Rotation": return m_motionSessionClass.GetConstraintClassFromRotationNodeDefinition(_nodeDefinition);
                case "Translation": return m_motionSessionClass.GetConstraintClassFromTranslationNodeDefinition(_nodeDefinition);
                case "Force": return m_motionSessionClass.GetConstraintClassFromForceNodeDefinition(_nodeDefinition);
                case "Torque": return m_motionSessionClass.GetConstraintClassFromTorqueNodeDefinition(_nodeDefinition);
                case "Linear Spring": return m_motionSessionClass.GetConstraintClassFromLinearSpringNodeDefinition(_nodeDefinition);
                case "Linear Damper": return m_motionSessionClass.GetConstraintClassFromLinearDamperNodeDefinition(_nodeDefinition);
                case "Rotary Spring": return m_motionSessionClass.GetConstraintClassFromRotarySpringNodeDefinition(_nodeDefinition);
                case "Rotary Damper": return m_motionSessionClass.GetConstraintClassFromRotaryDamperNodeDefinition(_nodeDefinition);
                default: return m_motionSessionClass.GetConstraintClassFromNodeDefinition(_nodeDefinition);
            }
        }

        /// <summary>
        /// Runs on the splash thread; ShowDialog gives the form a message loop there and blocks
        /// that thread until the form is closed.
        /// </summary>
        private static void SplashForm()
        {
            m_splashForm = null;
            m_splashForm = new SplashScreenCmdDlg();
            m_splashForm.ShowInTaskbar = false;
            m_splashForm.ShowDialog(InventorButton.WindowsWrapperForForm);
            m_splashForm.Dispose();
        }

        /// <summary>
        /// Call after SplashFormStart: it polls every 10 ms until the form exists and has a window
        /// handle, then closes it through Invoke so the close runs on the splash thread, and waits
        /// a further 2 seconds before returning.
        /// </summary>
        public static void SplashFormClose()
        {
            while (m_splashForm == null || !m_splashForm.IsHandleCreated) Thread.Sleep(10);
            m_splashForm.Invoke(new MethodInvoker(m_splashForm.Close));
            Thread.Sleep(2000);
        }

        public static void SplashFormStart()
        {
            m_splashThread = null;
            m_splashThread = new Thread(SplashForm);
            m_splashThread.Start();
        }

        public static string GetAVIDir()
        {
            string dir = "C:\\INMotionAVI";

            try
            {
                RegistryKey regKey = Registry.LocalMachine;
                regKey = regKey.OpenSubKey("SOFTWARE\\INMotion2009");
                if (regKey != null)
                {
                    // For example an InstallDir value of D:\App gives D:\App\INMotionAVI.
                    dir = regKey.GetValue("InstallDir").ToString() + "\\INMotionAVI";
                    regKey.Close();
                    if (!Directory.Exists(dir))
                    {
                        // The subfolder under the install directory is not created; a missing one
                        // sends the caller to the default folder instead.
                        dir = "C:\\INMotionAVI";
                        Directory.CreateDirectory(dir);
                    }
                }
                else
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
                // Any failure, such as a missing InstallDir value, ends here and creates whatever
                // dir holds at that moment.
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        public static string GetInstallDir()
        {
            // Stays empty when the key is missing or reading fails, so callers receive an empty
            // string rather than an exception.
            string dir = "";
            try
            {
                RegistryKey regKey = Registry.LocalMachine;
                regKey = regKey.OpenSubKey("SOFTWARE\\INMotion2009");
                if (regKey != null)
                {
                    dir = regKey.GetValue("InstallDir").ToString();
                    regKey.Close();
                }
            }
            catch
            {
            }
            return dir;
        }

        public static void DeleteAVIDirectories()
        {
            string aviDir = GetAVIDir();

            try
            {
                // Only subfolders are removed, each with all its contents; files lying directly in
                // the AVI folder stay.
                string[] dirs = Directory.GetDirectories(aviDir);
                for (int i = 0; i < dirs.Length; i++)
                {
                    try
                    {
                        Directory.Delete(dirs[i], true);

                    }
                    catch { }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Parses with the current culture, so the accepted decimal separator follows the machine's
        /// settings; "2.5" gives true, while "0", "-1", text that is not a number and null give
        /// false.
        /// </summary>
        public static bool ValidatePositiveFloatInput(string input)
        {
            try
            {
                float _input = float.Parse(input);
                if (_input <= 0)
                {
                    return false;       
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool ValidateFloatInput(string input)
        {
            try
            {
                float _input = float.Parse(input);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as ValidatePositiveFloatInput except that zero is accepted: "0" gives true, "-0.1"
        /// gives false.
        /// </summary>
        public static bool ValidateNonNegativeFloatInput(string input)
        {
            try
            {
                float _input = float.Parse(input);
                if (_input < 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static double ConvertDegreeToRadians(double _degree)
        {
            // For example 180 gives π and 90 gives about 1.5708.
            double _radians = _degree * (Math.PI / 180);
            return _radians;
        }

        public static string GetValidString(double _input)
        {
                // Invariant formatting writes a period as the decimal separator whatever the
                // locale, e.g. 0.25 gives "0.25".
                string _output = _input.ToString(CultureInfo.InvariantCulture);

                if (_output.Contains(","))
                {
                    _output.Replace(",", ".");
                }
            return _output;
        }

        public static string GetINMotionVersion()
        {
        // Fixed text; no build or registry value is read.
        string version = "1.0";

            return version;
        }
    }
}
