/*
 * Runs an IN-Motion session on the active Inventor assembly: it builds a tree browser pane of
 * occurrences and joints, handles browser and input events, turns the model into a solver
 * assembly, and stores session data as document attributes. UpdateMotionBrowser is the entry point
 * and must run before any other member, since it binds the document, hooks the event handlers,
 * reads saved settings, and then builds or reuses the pane. Assembly constraints are classified
 * into joint types from the geometry of their two entities, and each joint gets two browser nodes
 * and two markers. InitializeCADSMClass later copies occurrences and joints into an INMotion2009
 * assembly and suppresses the Inventor constraints, while SaveINMotionData writes gravity,
 * settings, motions and properties back to attributes. Every node id comes from the shared
 * dictionary's count plus 6200, so each node-creating path has to add exactly one entry per id it
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Inventor;
using INMotion2009;
using INMotionIconsLibrary;
using Point = Inventor.Point;
using View = Inventor.View;
namespace INMotion2009Project
{
    /// <summary>
    /// Holds the state of one session. The constructor stores only the application object, so every
    /// document-bound field stays null until UpdateMotionBrowser fills it; calling other members
    /// before that fails on those nulls.
    /// </summary>
    public class MotionSessionClass
    {

        #region MOTION SESSION OBJECTS

        /* Instances of each Object are created in the MotionSession class*/

        private Inventor.Application m_inventorApplication;
        /// <summary>
        /// Set by casting the active document in UpdateMotionBrowser. Every attribute, graphics and
        /// browser call in the class goes through this document, except the reference-key helpers,
        /// which use whatever document is active at the time.
        /// </summary>
        private Inventor.AssemblyDocument m_assemblyDocument;
        /// <summary>
        /// Factory for the matrices, vectors and points used to copy transforms and to draw the
        /// axis lines of highlighted markers.
        /// </summary>
        private Inventor.TransientGeometry m_OTG;
        /// <summary>
        /// Top-level occurrences of the assembly. RefreshOccurrencesAndConstraintsNodes fetches
        /// this collection again before it compares against m_occurrenceClassList.
        /// </summary>
        private Inventor.ComponentOccurrences m_occurrences;
        /// <summary>
        /// Constraint collection that the joint nodes are built from. It is fetched again on
        /// refresh so that added, renamed, deleted or suppressed constraints can be detected.
        /// </summary>
        private Inventor.AssemblyConstraints m_constraints;
        private Inventor.BrowserPanes m_browserPanes;
        private Inventor.BrowserPane m_INMotionBrowserPane;
        private Inventor.ClientNodeResources m_clientNodeResources;
        private Inventor.ClientBrowserNodeDefinition m_topNodeDefinition;
        /// <summary>
        /// Created once per UpdateMotionBrowser call. HighlightSelectedConstraintNode clears it and
        /// fills it with the two entities of a constraint, and ClearHighlightSet empties it.
        /// </summary>
        private Inventor.HighlightSet m_highlightSet;
        private bool m_newFileStarted = true;
        /// <summary>
        /// Reset to false at the start of each refresh and set to true whenever an occurrence or
        /// constraint node is added or removed. When it ends up true, stored simulation frames and
        /// input configurations are discarded because they no longer match the model.
        /// </summary>
        private bool m_fileDirty;
        private DocumentEvents m_documentEvents;
        private Inventor.UserInterfaceManager m_userInterfaceManager;
        private Inventor.UserInputEvents m_userInputEvents;
        private Inventor.BrowserPanesEvents m_browserPanesEvents;
        /// <summary>
        /// Command category that holds the add-in's context menu buttons.
        /// GetContextMenuButtonDefinition searches only this category, so it has to be found before
        /// any button lookup runs.
        /// </summary>
        private Inventor.CommandCategory m_contextMenuCategory;
        /// <summary>
        /// Each button definition below is found once by its internal name and is added to the
        /// browser context menu when the selected node's tooltip text calls for it.
        /// </summary>
        private Inventor.ButtonDefinition m_setRotationButton;
        private Inventor.ButtonDefinition m_showPlaybackDeckButton;
        private Inventor.ButtonDefinition m_showPlotButton;
        private Inventor.ButtonDefinition m_deletePlotButton;
        private Inventor.ButtonDefinition m_setTranslationButton;
        private Inventor.ButtonDefinition m_traceSettingsButton;
        private Inventor.ButtonDefinition m_showMarkerButton;
        private Inventor.ButtonDefinition m_hideMarkerButton;
        private Inventor.ButtonDefinition m_showForceTorqueGraphButton;
        private Inventor.ButtonDefinition m_addJointForceButton;
        private Inventor.ButtonDefinition m_addJointLinearSpringButton;
        private Inventor.ButtonDefinition m_addJointLinearDamperButton;
        private Inventor.ButtonDefinition m_addJointTorqueButton;
        private Inventor.ButtonDefinition m_addJointRotarySpringButton;
        private Inventor.ButtonDefinition m_addJointRotaryDamperButton;
        private Inventor.ButtonDefinition m_deleteDynamicPropertyButton;
        private Inventor.ButtonDefinition m_deleteMotionButton;
        private Inventor.ButtonDefinition m_allowZRotationButton;
        /// <summary>
        /// Holds the start time, end time, frame interval and error tolerance.
        /// ReadSimSettingsAttribute fills it from the document, and InitializeCADSMClass copies it
        /// into the solver's simulation parameters.
        /// </summary>
        private SimulationSettingsClass m_simulationSettingsClass;
        /// <summary>
        /// Solver object. InitializeCADSMClass creates a new one on every call, and QuitCADSM quits
        /// it and sets the field to null.
        /// </summary>
        private INMotion2009.INMotion2009Class aCADSMClass;
		/// <summary>
		/// Assembly created inside aCADSMClass. Parts, joints and the origin marker are added to
		/// it, and its simulation parameters are configured through it.
		/// </summary>
		private INMotion2009.CSMAssembly aAssembly;
        /// <summary>
        /// Records only the constraints that SuppressInventorConstraints itself suppressed, so
        /// DeSuppressInventorConstraints restores exactly those and leaves constraints the user had
        /// already suppressed untouched.
        /// </summary>
        private List<Inventor.AssemblyConstraint> m_suppressedConstraintsList;
        /// <summary>
        /// Maps each browser node id to a label. The next free id is always Count + 6200. Nothing
        /// in this class removes entries, so ids keep rising for the life of the session and keys
        /// stay unique.
        /// </summary>
        private Dictionary<int, string> m_browserNodesIdDictionary;
        /// <summary>
        /// Simulation frames of the last run. The list is replaced with an empty one whenever a
        /// refresh finds that occurrences or constraints have changed.
        /// </summary>
        private List<SimulationFrameClass> m_simulationFrameClassList;
        /// <summary>
        /// Snapshots of occurrence transforms. Entries line up with m_occurrenceClassList by
        /// position, and a refresh that changes the model discards all of them.
        /// </summary>
        private List<InputAssemblyConfigurationClass> m_inputAssemblyConfigurationsList;
        /// <summary>
        /// One-based position of the current snapshot in m_inputAssemblyConfigurationsList; zero
        /// means no snapshot is selected. DisplayInputAssemblyConfiguration subtracts one before
        /// indexing.
        /// </summary>
        private int m_inputAssemblyConfigurationIndex;
        /// <summary>
        /// Graphics data created under the identifier INMotionTraces. DeleteTraceObjects clears the
        /// marker traces in the view.
        /// </summary>
        private GraphicsDataSets m_graphicsDataSetsTrace;
        private ClientGraphics m_clientGraphicsTrace;

        /// <summary>
        /// Markers whose joint side has no matching OccurrenceClass, meaning sides that were hung
        /// under the Grounded node. These are drawn with the INMotionMarkers graphics rather than
        /// with graphics owned by an occurrence.
        /// </summary>
        private List<MarkerClass> m_markerClassList;
        /// <summary>
        /// Data sets and client graphics for the markers in m_markerClassList. The three axis color
        /// sets are also created in this data set.
        /// </summary>
        private GraphicsDataSets m_graphicsDataSetsOccurrenceNilMarkers;
        private ClientGraphics m_clientGraphicsOccurrenceNilMarkers;
        /// <summary>
        /// Color sets with ids 1, 2 and 3, each holding one color: red, green and blue.
        /// HighlightMarker assigns them to the x, y and z axis lines.
        /// </summary>
        private GraphicsColorSet m_colorSetX;
        private GraphicsColorSet m_colorSetY;
        private GraphicsColorSet m_colorSetZ;
        /// <summary>
        /// Last identifier passed to AddGraphics. DeleteGraphicsDataAndClientGraphics reads it to
        /// find the old graphics of that name, so it must be set before that call.
        /// </summary>
        private string m_graphicsIdentifier;
        /// <summary>
        /// Temporary marker highlight graphics. They are cleared on every hover, by the timer tick
        /// and on refresh.
        /// </summary>
        private GraphicsDataSets m_graphicsDataSetsMarkerHighlight;
        private ClientGraphics m_clientGraphicsMarkerHighlight;
        /// <summary>
        /// One-shot timer. Each hover starts it, and its tick clears the highlight and stops it, so
        /// a highlight stays visible for the configured duration.
        /// </summary>
        private System.Windows.Forms.Timer m_highlightMarkerTimer;
        /// <summary>
        /// Node definition under the cursor when the IN-Motion context menu last opened. It is kept
        /// so later commands can read it through SelectedBrowserNodeDefinition or
        /// GetSelectedNodeDefinition.
        /// </summary>
        private BrowserNodeDefinition m_selectedBrowserNodeDefinition;
        /// <summary>
        /// While true, OnDrag reports drags as handled, which keeps the user from dragging parts
        /// while playback is shown.
        /// </summary>
        private bool m_simulatorDeckIsShown;

        /// <summary>
        /// Browser icons registered under m_inmotionIdentifier with ids 2190 to 2204. Each is
        /// created only when its id is missing, otherwise it is looked up by id.
        /// </summary>
        private ClientNodeResource m_ClientResource_am;
        private ClientNodeResource m_ClientResource_pm;
        private ClientNodeResource m_ClientResource_pmGrounded;
        private ClientNodeResource m_ClientResource_marker;
        private ClientNodeResource m_ClientResource_motion;
        private ClientNodeResource m_ClientResource_externalForce;
        private ClientNodeResource m_ClientResource_spring;
        private ClientNodeResource m_ClientResource_damper;
        private ClientNodeResource m_ClientResource_angle;
        private ClientNodeResource m_ClientResource_mate;
        private ClientNodeResource m_ClientResource_flush;
        private ClientNodeResource m_ClientResource_insert;

        /// <summary>
        /// Fixed top-level nodes of the pane with ids 2221 to 2226. PopulateNewINMotionBrowser
        /// creates them and PopulateExistingINMotionBrowser looks them up by the same ids.
        /// </summary>
        private BrowserNode m_BrowserNode_fixed;
        private BrowserNode m_BrowserNode_movable;
        private BrowserNode m_BrowserNode_motion;
        private BrowserNode m_BrowserNode_externalForce;
        private BrowserNode m_BrowserNode_spring;
        private BrowserNode m_BrowserNode_damper;
        /// <summary>
        /// Markers folder under the Grounded node. BuildOccurrenceNodes creates it anew, and joint
        /// sides without an OccurrenceClass put their marker nodes here.
        /// </summary>
        private BrowserNode m_BrowserNode_fixedMarkers;

        /// <summary>
        /// One OccurrenceClass per top-level occurrence, in the order it was built. Input
        /// configurations rely on this order.
        /// </summary>
        private List<OccurrenceClass> m_occurrenceClassList;
        /// <summary>
        /// One ConstraintClass per unsuppressed constraint. Each entry holds two joint nodes, two
        /// markers and optional motion and property objects.
        /// </summary>
        private List<ConstraintClass> m_constraintClassList;

        /// <summary>
        /// Gravity vector as x, y and z components. It starts at zero and is read from and saved to
        /// the INMotionGravityAttributeSet attribute set.
        /// </summary>
        private double[] m_gravityArray = new double[3];
        private double m_markerLength = 1.0;
        private int m_markerThickness = 1;
        private double m_markerILength = 2.0;
        private int m_markerIThickness = 6;
        private double m_markerJLength = 6.0;
        private int m_markerJThickness = 2;
        /// <summary>
        /// Hover highlight switch and its duration in seconds. Both are saved in the marker
        /// settings attribute set, where the switch is stored as 1.0 or 0.0.
        /// </summary>
        private bool m_highlightMarkerOnHover = true;
        private double m_highlightMarkerOnHoverDuration = 2.0;
        /// <summary>
        /// Client id under which every icon resource is added and looked up. Changing it would hide
        /// icons saved by earlier sessions.
        /// </summary>
        private string m_inmotionIdentifier = "INMotionIdentifier";
        private int m_playbackSpeed = 2;
        #endregion //MOTION SESSION OBJECTS

        #region MOTION SESSION FUNCTIONS AND METHODS


        public MotionSessionClass(Inventor.Application application)
        {
            this.m_inventorApplication = application;

        }

        /// <summary>
        /// Reads m_assemblyDocument directly, so it is only valid after UpdateMotionBrowser has
        /// bound a document.
        /// </summary>
        public string DocumentName
        {
            get { return m_assemblyDocument.FullFileName; }

        }
        
        public AssemblyDocument AssemblyDocument
        {
            get { return m_assemblyDocument; }
        }

        public SimulationSettingsClass SimulationSettings
        {
            get { return m_simulationSettingsClass; }
            set { m_simulationSettingsClass = value; }
        }
        /// <summary>
        /// The setter replaces the array reference. ReadGravityAttribute writes into whatever array
        /// is current, and InitializeCADSMAssembly passes the same array as the solver's gravity.
        /// </summary>
        public double[] GravityArray
        {
            get { return m_gravityArray; }
            set { m_gravityArray = value; }
        }

        public List<OccurrenceClass> OccurrenceClassList
        {
            get { return m_occurrenceClassList; }
            set { m_occurrenceClassList = value; }
        }

        public List<ConstraintClass> ConstraintClassList
        {
            get { return m_constraintClassList; }
            set { m_constraintClassList = value; }
        }

        public TransientGeometry OTG
        {
            get { return m_OTG; }
        }

        public INMotion2009Class CADSMClass
        {
            get { return aCADSMClass; }
        }
        public CSMAssembly CADSMAssembly
        {
            get { return aAssembly; }
        }

        public BrowserPane INMotionBrowserPane
        {
            get { return m_INMotionBrowserPane; }
        }

        public List<SimulationFrameClass> SimulationFrameClassList
        {
            get { return m_simulationFrameClassList; }
            set { m_simulationFrameClassList = value; }

        }
        public List<InputAssemblyConfigurationClass> InputAssemblyConfigurationsList
        {
            get { return m_inputAssemblyConfigurationsList; }
            set { m_inputAssemblyConfigurationsList = value; }
        }

        /// <summary>
        /// One-based index; zero means no configuration is selected.
        /// AddCurrentInputAssemblyConfiguration sets it to the new count.
        /// </summary>
        public int InputAssemblyConfigurationIndex
        {
            get { return m_inputAssemblyConfigurationIndex; }
            set { m_inputAssemblyConfigurationIndex = value; }
        }

        /// <summary>
        /// Replacing the dictionary changes the id base for every later node, because ids are
        /// derived from its Count.
        /// </summary>
        public Dictionary<int, string> BrowserNodesIdDictionary
        {
            get { return m_browserNodesIdDictionary; }
            set { m_browserNodesIdDictionary = value; }
        }

        public GraphicsDataSets GraphicsDataSetsTrace
        {
            get { return m_graphicsDataSetsTrace; }

        }

        public ClientGraphics ClientGraphicsTrace
        {
            get { return m_clientGraphicsTrace; }
        }
        public double MarkerLength
        {
            get { return m_markerLength; }
            set { m_markerLength = value; }
        }
        public int MarkerThickness
        {
            get { return m_markerThickness; }
            set { m_markerThickness = value; }
        }
        public bool HighlightMarkerOnHover
        {
            get { return m_highlightMarkerOnHover; }
            set { m_highlightMarkerOnHover = value; }
        }
        /// <summary>
        /// Seconds. Setting it does not change the running timer until UpdateMarkerHighlightTimer
        /// is called.
        /// </summary>
        public double HighlightMarkerOnHoverDuration
        {
            get { return m_highlightMarkerOnHoverDuration; }
            set { m_highlightMarkerOnHoverDuration = value; }
        }

        /// <summary>
        /// Used for the first joint side and for single markers highlighted on hover.
        /// </summary>
        public double MarkerILength
        {
            get { return m_markerILength; }
            set { m_markerILength = value; }
        }
        public int MarkerIThickness
        {
            get { return m_markerIThickness; }
            set { m_markerIThickness = value; }
        }
        /// <summary>
        /// Used for the second joint side, so the two sides look different.
        /// </summary>
        public double MarkerJLength
        {
            get { return m_markerJLength; }
            set { m_markerJLength = value; }
        }
        public int MarkerJThickness
        {
            get { return m_markerJThickness; }
            set { m_markerJThickness = value; }
        }
        public BrowserNodeDefinition SelectedBrowserNodeDefinition
        {
            get { return m_selectedBrowserNodeDefinition; }
            set { m_selectedBrowserNodeDefinition = value; }
        }
        /// <summary>
        /// Read by OnDrag on every drag event.
        /// </summary>
        public bool SimulatorDeckIsShown
        {
            get { return m_simulatorDeckIsShown; }
            set { m_simulatorDeckIsShown = value; }
        }

        public int PlaybackSpeed
        {
            get { return m_playbackSpeed; }
            set { m_playbackSpeed = value; }

        }
        //Build the IN-Motion browser of the active assembly: its objects, events, settings and nodes.
        public void UpdateMotionBrowser()
        {
            // Everything after the first line depends on the active document being an assembly.
            // Any exception, such as a failed cast, shows its text and skips the remaining setup,
            // but the splash form is still closed after the try.
            try
            {
                m_assemblyDocument = (AssemblyDocument)m_inventorApplication.ActiveDocument;
                m_OTG = m_inventorApplication.TransientGeometry;
                m_occurrences = m_assemblyDocument.ComponentDefinition.Occurrences;
                m_constraints = m_assemblyDocument.ComponentDefinition.Constraints;
                m_browserPanes = m_assemblyDocument.BrowserPanes;
                m_clientNodeResources = m_browserPanes.ClientNodeResources;
                m_highlightSet = m_assemblyDocument.CreateHighlightSet();
                m_userInterfaceManager = m_inventorApplication.UserInterfaceManager;

                // These handlers route selection changes, context menus, drags, label edits and
                // hover display requests of the document and application to this session.
                m_documentEvents = m_assemblyDocument.DocumentEvents;
                m_documentEvents.OnChangeSelectSet += new DocumentEventsSink_OnChangeSelectSetEventHandler(m_documentEvents_OnChangeSelectSet);
                m_userInputEvents = m_inventorApplication.CommandManager.UserInputEvents;
                m_userInputEvents.OnContextMenu += new UserInputEventsSink_OnContextMenuEventHandler(m_userInputEvents_OnContextMenu);
                m_userInputEvents.OnDrag += new UserInputEventsSink_OnDragEventHandler(m_userInputEvents_OnDrag);
                m_browserPanesEvents = m_browserPanes.BrowserPanesEvents;
                m_browserPanesEvents.OnBrowserNodeLabelEdit += new BrowserPanesSink_OnBrowserNodeLabelEditEventHandler(BrowserPanesEvents_OnBrowserNodeLabelEdit);
                m_browserPanesEvents.OnBrowserNodeGetDisplayObjects += new BrowserPanesSink_OnBrowserNodeGetDisplayObjectsEventHandler(BrowserPanesEvents_OnBrowserNodeGetDisplayObjects);

                // The category must exist before the button lookups, because each lookup iterates
                // its members.
                m_contextMenuCategory = GetContextMenuCategory();
                m_setRotationButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:SetRotationButton");
                m_showPlotButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:ShowPlotButton");
                m_deletePlotButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:DeletePlotButton");
                m_setTranslationButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:SetTranslationButton");
                m_traceSettingsButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:TraceSettingsButton");
                m_showMarkerButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:ShowMarkerButton");
                m_hideMarkerButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:HideMarkerButton");
                m_showForceTorqueGraphButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:ShowForceTorqueGraphButton");
                m_addJointForceButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointForceButton");
                m_addJointLinearSpringButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointLinearSpringButton");
                m_addJointLinearDamperButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointLinearDamperButton");
                m_addJointTorqueButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointTorqueButton");
                m_addJointRotarySpringButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointRotarySpringButton");
                m_addJointRotaryDamperButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AddJointRotaryDamperButton");
                m_deleteDynamicPropertyButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:DeleteDynamicPropertyButton");
                m_deleteMotionButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:DeleteMotionButton");
                m_allowZRotationButton = GetContextMenuButtonDefinition("INMotion2009:StandardAddInServer:AllowZRotationButton");

                // New collections are created before any node is built. ReadSimSettingsAttribute
                // writes into the settings object, and BuildEachOccurrenceNode and
                // BuildEachConstraintNode add to these lists.
                m_simulationSettingsClass = new SimulationSettingsClass();
                m_suppressedConstraintsList = new List<AssemblyConstraint>();
                m_browserNodesIdDictionary = new Dictionary<int, string>();
                m_simulationFrameClassList = new List<SimulationFrameClass>();
                m_inputAssemblyConfigurationsList = new List<InputAssemblyConfigurationClass>();
                m_markerClassList = new List<MarkerClass>();
                m_occurrenceClassList = new List<OccurrenceClass>();
                m_constraintClassList = new List<ConstraintClass>();

                // Each AddGraphics call first deletes graphics with the same identifier, so a
                // reopened session starts without stale traces, highlights or markers.
                AddGraphics("INMotionTraces", out m_graphicsDataSetsTrace, out m_clientGraphicsTrace);
                AddGraphics("INMotionMarkerHighlight", out m_graphicsDataSetsMarkerHighlight, out m_clientGraphicsMarkerHighlight);
                AddGraphics("INMotionMarkers", out m_graphicsDataSetsOccurrenceNilMarkers, out m_clientGraphicsOccurrenceNilMarkers);
                // The color sets have to come after the INMotionMarkers data set exists because
                // they live in it. Each set holds a single color at index 1.
                m_colorSetX = m_graphicsDataSetsOccurrenceNilMarkers.CreateColorSet(1);
                m_colorSetX.Add(1, 255, 0, 0);
                m_colorSetY = m_graphicsDataSetsOccurrenceNilMarkers.CreateColorSet(2);
                m_colorSetY.Add(1, 0, 255, 0);
                m_colorSetZ = m_graphicsDataSetsOccurrenceNilMarkers.CreateColorSet(3);
                m_colorSetZ.Add(1, 0, 0, 255);

                // Settings are read after the settings object is created. When an attribute set is
                // missing, the field defaults stay in place.
                ReadGravityAttribute();
                ReadSimSettingsAttribute();
                ReadMarkerSettingsAttribute();
                // The timer is created after ReadMarkerSettingsAttribute, so
                // UpdateMarkerHighlightTimer uses the saved duration; for example, 2.0 seconds
                // gives a 2000 ms interval.
                m_highlightMarkerTimer = new System.Windows.Forms.Timer();
                m_highlightMarkerTimer.Tick += new EventHandler(m_highlightMarkerTimer_Tick);
                UpdateMarkerHighlightTimer();

                // A pane found in the document is reused after its child nodes are cleared;
                // otherwise icons, pane and top nodes are created from scratch.
                m_INMotionBrowserPane = CheckINMotionBrowserInDocument();
                if (m_INMotionBrowserPane != null)
                {
                    PopulateExistingINMotionBrowser();
                }
                else
                {
                    PopulateNewINMotionBrowser();
                }
                // Occurrences are built before constraints because BuildEachConstraintNode looks
                // up OccurrenceClass objects by name to choose parent nodes.
                // ReadConstraintsAttribute comes last because it attaches stored motions and
                // properties to the ConstraintClass entries just created.
                BuildOccurrenceNodes(m_occurrences, m_BrowserNode_movable, 0, null);
                BuildConstraintNodes();
                ReadConstraintsAttribute();
                m_INMotionBrowserPane.Activate();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            // Runs on success and on failure, since it sits outside the try.
            InventorButton.SplashFormClose();
        }

        //Graphics data sets and client graphics of the assembly, replacing those of an earlier session.
        private void AddGraphics(string _identifier, out GraphicsDataSets _graphicsDataSets, out ClientGraphics _clientGraphics)
        {
            // The identifier is stored before the delete because
            // DeleteGraphicsDataAndClientGraphics finds the old sets through m_graphicsIdentifier;
            // the Add calls that follow then start with no set of that name.
            m_graphicsIdentifier = _identifier;
            DeleteGraphicsDataAndClientGraphics(m_assemblyDocument);
            _graphicsDataSets = m_assemblyDocument.GraphicsDataSetsCollection.Add(_identifier);
            _clientGraphics = m_assemblyDocument.ComponentDefinition.ClientGraphicsCollection.Add(_identifier);
        }

        private void m_userInputEvents_OnDrag(DragStateEnum DragState, ShiftStateEnum ShiftKeys, Point ModelPosition, Point2d ViewPosition, View View, NameValueMap AdditionalInfo, out HandlingCodeEnum HandlingCode)
        {
            // Reports the drag as handled while the playback deck is shown, and as not handled
            // otherwise, so Inventor's normal dragging works only when the deck is hidden.
            HandlingCode = HandlingCodeEnum.kEventHandled;
            if (!m_simulatorDeckIsShown)
            {
                HandlingCode = HandlingCodeEnum.kEventNotHandled;

            }
           
        
        }

        //To attach the Inmotion's BrowserPane
        private BrowserPane CheckINMotionBrowserInDocument()
        {
            // Walks the document's panes. A pane with one older internal name is deleted, and the
            // first pane with the IN-Motion internal name is returned. The break stops the scan
            // there, and null means no IN-Motion pane exists.
            BrowserPane activePane = null;

            foreach (BrowserPane _browserPane in m_browserPanes)
            {
                

                if (_browserPane.InternalName == "GALRONEXInventorAddIn5:MotionBrowserShowButton:INMotionBrowserPane")
                {
                    _browserPane.Delete();
                }
                else if (_browserPane.InternalName == "INMotion:MotionBrowserShowButton:INMotionBrowserPane")
                {
                    activePane = _browserPane;
                    break;
                }

                

            }

            return activePane;
        }

        
        private void PopulateExistingINMotionBrowser()
        {
            // Top nodes are found by the fixed ids 2221 to 2226 that PopulateNewINMotionBrowser
            // gave them. The Grounded markers folder is not looked up here because
            // BuildOccurrenceNodes recreates it.
            this.m_BrowserNode_fixed = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2221);
            this.m_BrowserNode_movable = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2222);
            this.m_BrowserNode_motion = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2223);
            this.m_BrowserNode_externalForce = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2224);
            this.m_BrowserNode_spring = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2225);
            this.m_BrowserNode_damper = m_INMotionBrowserPane.TopNode.BrowserNodes.get_ItemById(2226);

            // Gathers the ids of all registered icons. The four constraint icons, 2197 to 2200,
            // are added when missing, while the remaining icons are fetched by id without a check.
            List<Int32> idList = new List<int>();

            foreach (ClientNodeResource _clientNodeResource in m_clientNodeResources)
            {
              
                idList.Add(_clientNodeResource.Id);
            }

            if (idList.Contains(2197))
            {
                m_ClientResource_angle = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2197);
            }
            else
            {
                m_ClientResource_angle = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.angle.bmp"), 2197);
            }
            if (idList.Contains(2198))
            {
                m_ClientResource_insert = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2198);
            }
            else
            {
                m_ClientResource_insert = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.insert.bmp"), 2198);
            }
            if (idList.Contains(2199))
            {
                m_ClientResource_mate = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2199);
            }
            else
            {
                m_ClientResource_mate = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.mate.bmp"), 2199);
            }
            if (idList.Contains(2200))
            {
                m_ClientResource_flush = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2200);
            }
            else
            {
                m_ClientResource_flush = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.flush.bmp"), 2200);
            }
            this.m_ClientResource_am = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2190);
            this.m_ClientResource_pm = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2191);
            this.m_ClientResource_pmGrounded = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2192);
            this.m_ClientResource_marker = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2194);
            this.m_ClientResource_motion = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2201);
            this.m_ClientResource_externalForce = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2202);
            this.m_ClientResource_spring = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2203);
            this.m_ClientResource_damper = m_clientNodeResources.get_ItemById(m_inmotionIdentifier, 2204);

            
            // Deletes everything below the six top nodes but keeps the top nodes. The builds that
            // follow then add fresh occurrence, joint, motion and property nodes.
            DeleteChildNodes(this.m_BrowserNode_fixed.BrowserNodes);
            DeleteChildNodes(this.m_BrowserNode_movable.BrowserNodes);
            DeleteChildNodes(this.m_BrowserNode_motion.BrowserNodes);
            DeleteChildNodes(this.m_BrowserNode_externalForce.BrowserNodes);
            DeleteChildNodes(this.m_BrowserNode_spring.BrowserNodes);
            DeleteChildNodes(this.m_BrowserNode_damper.BrowserNodes);
           

        }
        private void DeleteChildNodes(BrowserNodesEnumerator browserNodesEnumerator)
        {

            
            // Depth first: each child's own children are deleted before the child's definition.
            foreach (BrowserNode _childBrowserNode in browserNodesEnumerator)
            {

                if (_childBrowserNode.BrowserNodes.Count > 0)
                {
                    DeleteChildNodes(_childBrowserNode.BrowserNodes);
                }
                ((ClientBrowserNodeDefinition)_childBrowserNode.BrowserNodeDefinition).Delete();

            }

        }

        private void PopulateNewINMotionBrowser()
        {
            // Registers twelve icons. Ids 2193, 2195 and 2196 are not used, and the ids must match
            // those PopulateExistingINMotionBrowser looks up in later sessions.
            this.m_ClientResource_am = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.am.bmp"), 2190);
            this.m_ClientResource_pm = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.pm.bmp"), 2191);
            this.m_ClientResource_pmGrounded = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.pmGrounded.bmp"), 2192);
            this.m_ClientResource_marker = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.marker16.bmp"), 2194);
            this.m_ClientResource_angle = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.angle.bmp"), 2197);
            this.m_ClientResource_insert = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.insert.bmp"), 2198);
            this.m_ClientResource_mate = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.mate.bmp"), 2199);
            this.m_ClientResource_flush = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.flush.bmp"), 2200);
            this.m_ClientResource_motion = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.rotationalTransational.bmp"), 2201);
            this.m_ClientResource_externalForce = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.externalforce.bmp"), 2202);
            this.m_ClientResource_spring = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.spring16.bmp"), 2203);
            this.m_ClientResource_damper = AddBMPAsClientNodeResource(Icons.GetBMPByResourceName("INMotionIconsLibrary.damper16.bmp"), 2204);
            //Add INMotionBrowserPane
            
            this.m_topNodeDefinition = m_browserPanes.CreateBrowserNodeDefinition(m_assemblyDocument.DisplayName, 2220, m_ClientResource_am, m_assemblyDocument.DisplayName, Type.Missing, Type.Missing, m_assemblyDocument.DisplayName);
            // This internal name is the one CheckINMotionBrowserInDocument looks for, which is how
            // a saved document's pane is found again.
            this.m_INMotionBrowserPane = m_browserPanes.AddTreeBrowserPane("IN-Motion", "INMotion:MotionBrowserShowButton:INMotionBrowserPane", m_topNodeDefinition);

            // Creates six top nodes with ids 2221 to 2226 directly under the pane's top node.
            // Their tooltips differ from their labels, for example Grounded Occurrences.
            this.m_BrowserNode_fixed = AddBrowserNode("Grounded", "Grounded Occurrences", "GroundedTopNode", 2221, m_ClientResource_pmGrounded, m_INMotionBrowserPane.TopNode);
            this.m_BrowserNode_movable = AddBrowserNode("Movable", "Movable Occurrences", "MovableTopNode", 2222, m_ClientResource_pm, m_INMotionBrowserPane.TopNode);
            this.m_BrowserNode_motion = AddBrowserNode("Motions", "Rotary and Translatory Motions", "Motions", 2223, m_ClientResource_motion, m_INMotionBrowserPane.TopNode);
            this.m_BrowserNode_externalForce = AddBrowserNode("Force/Torque", "External Force or Torque", "ForceOrTorque", 2224, m_ClientResource_externalForce, m_INMotionBrowserPane.TopNode);
            this.m_BrowserNode_spring = AddBrowserNode("Springs", "Springs", "Springs", 2225, m_ClientResource_spring, m_INMotionBrowserPane.TopNode);
            this.m_BrowserNode_damper = AddBrowserNode("Dampers", "Dampers", "Dampers", 2226, m_ClientResource_damper, m_INMotionBrowserPane.TopNode);


        }


        private void BuildConstraintNodes()
        {
            // Only unsuppressed constraints become joints. RefreshConstraintsNodes follows the
            // same rule when it counts and rebuilds.
            foreach (AssemblyConstraint _constraint in m_constraints)
            {
                if (!_constraint.Suppressed)
                {
                    BuildEachConstraintNode(_constraint);
                }
            }
            

        }
        private void BuildEachConstraintNode(AssemblyConstraint current_constraint)
        {
            BrowserNode jointBrowserNode;
            BrowserNode jointBrowserNode2;
            BrowserNode parentBrowserNode1;
            BrowserNode parentBrowserNode2;
            BrowserNode markerParentBrowserNode1;
            BrowserNode markerParentBrowserNode2;

            // This default is overwritten by ClassifyConstraintAsJoint, which sets an icon for
            // every type it handles.
            ClientNodeResource current_clientResource = m_ClientResource_mate;
            string current_jointName;
            string current_jointType;
            string current_jointIdentifier1;
            string current_jointIdentifier2;
            double offsetValue = 0.0;
            string current_offset;

            byte[] refKey1 = new byte[0];
            byte[] contextData1 = new byte[0];
            // A null result means no OccurrenceClass has the constraint occurrence's display name,
            // or reading it threw. That side of the joint then goes under the Grounded node and
            // its marker is owned by the session.
            OccurrenceClass current_occurrenceOne = GetOccurrence1ForConstraint(current_constraint);
            OccurrenceClass current_occurrenceTwo = GetOccurrence2ForConstraint(current_constraint);
            // Fills the type, the entity descriptions such as Plane or Cyl, the icon, the offset
            // expression and the offset value.
            ClassifyConstraintAsJoint(current_constraint, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2, out current_clientResource, out current_offset, out offsetValue);

            // Builds the label. An angle gives Angle:1(30 deg)|(Angle). A non-planar joint with
            // nonzero offset gives Mate:1(5 mm)|(Cylindrical)X. A zero offset gives
            // Mate:1(Cylindrical). The else branch is reached only for a Planar joint with nonzero
            // offset and gives Flush:1(2 mm)|(Planar). The third test's angle check always passes,
            // because angles are handled first.
            if (current_jointType == "Angle")
            {
                current_jointName = current_constraint.Name + "(" + current_offset + ")" + "|" + "(" + current_jointType + ")";
            }
            else if (offsetValue != 0.0 && current_jointType != "Planar")
            {
                current_jointName = current_constraint.Name + "(" + current_offset + ")" + "|" + "(" + current_jointType + ")" + "X";
            }
            else if (offsetValue == 0.0 && current_jointType != "Angle")
            {
                current_jointName = current_constraint.Name + "(" + current_jointType + ")";
            }
            else
            {
                current_jointName = current_constraint.Name + "(" + current_offset + ")" + "|" + "(" + current_jointType + ")";
            }
            
            // Entity descriptions joined with a dash, for example Plane-Cyl. It is passed as the
            // state icon tooltip, not as the tooltip text.
            string jointTooltip = current_jointIdentifier1 + "-" + current_jointIdentifier2;

            // Side one hangs under its occurrence's node and Markers folder, or under the Grounded
            // node and the Grounded Markers folder when no OccurrenceClass matched.
            if (current_occurrenceOne != null)
            {
                parentBrowserNode1 = current_occurrenceOne.BrowserNode;
                markerParentBrowserNode1 = current_occurrenceOne.MarkersBrowserNode;
            }
            else
            {
                parentBrowserNode1 = m_BrowserNode_fixed;
                markerParentBrowserNode1 = m_BrowserNode_fixedMarkers;
            }
            if (current_occurrenceTwo != null)
            {
                parentBrowserNode2 = current_occurrenceTwo.BrowserNode;
                markerParentBrowserNode2 = current_occurrenceTwo.MarkersBrowserNode;
            }
            else
            {
                parentBrowserNode2 = m_BrowserNode_fixed;
                markerParentBrowserNode2 = m_BrowserNode_fixedMarkers;
            }
            
          
            // The constraint's reference key is stored on both joint nodes, so hovering either
            // side can bind back to the constraint and highlight its two entities.
            GetConstraintReferenceKey(current_constraint, ref refKey1, ref contextData1);
            // Takes four ids: base for joint side one, base+1 for marker one, base+2 for joint
            // side two and base+3 for marker two. With one Grounded folder and two occurrences
            // already built, the count is 7, so this constraint uses 6207 to 6210 and the next
            // starts at 6211.
            int searchID = m_browserNodesIdDictionary.Count + 6200;
            m_browserNodesIdDictionary.Add(searchID, current_jointName);
            // The tooltip text is set to the joint type. The hover and context menu handlers
            // switch on this text, so changing the type strings changes the menus and
            // highlighting.
            jointBrowserNode = AddBrowserNode(current_jointName, current_jointType, jointTooltip, searchID, current_clientResource, parentBrowserNode1, refKey1, contextData1);


            m_browserNodesIdDictionary.Add(searchID + 1, current_jointName + " Marker1");
            // Marker nodes are labelled with the bare constraint name, have the tooltip Marker and
            // carry no Highlight attributes.
            BrowserNode markerBrowserNode1 = AddBrowserNode(current_constraint.Name, "Marker", "Marker", searchID + 1, m_ClientResource_marker, markerParentBrowserNode1);
            
            m_browserNodesIdDictionary.Add(searchID + 2, current_jointName);
            jointBrowserNode2 = AddBrowserNode(current_jointName, current_jointType, jointTooltip, searchID + 2, current_clientResource, parentBrowserNode2, refKey1, contextData1);
            
            m_browserNodesIdDictionary.Add(searchID + 3, current_jointName + " Marker2");
            BrowserNode markerBrowserNode2 = AddBrowserNode(current_constraint.Name, "Marker", "Marker", searchID + 3, m_ClientResource_marker, markerParentBrowserNode2);

            // Created with the base id. The marker transforms read below come from this object, so
            // it must exist before the markers.
            ConstraintClass _constraintClass = new ConstraintClass(searchID, current_constraint, current_occurrenceOne, current_occurrenceTwo, jointBrowserNode, jointBrowserNode2, current_jointName, current_jointType, current_jointIdentifier1,current_jointIdentifier2,current_offset, offsetValue);
            MarkerClass entity1MarkerClass = null;
            MarkerClass entity2MarkerClass = null;
            // Side one's marker is owned by its occurrence when one matched, otherwise by this
            // session's m_markerClassList.
            if (current_occurrenceOne != null)
            {
                entity1MarkerClass = current_occurrenceOne.AddMarkerClass(markerBrowserNode1, _constraintClass.Marker1Transformationf,true);
            }
            else
            {
                entity1MarkerClass = AddMarkerClass(markerBrowserNode1, _constraintClass.Marker1Transformationf, true);
            }
            if (current_occurrenceTwo != null)
            {
                entity2MarkerClass = current_occurrenceTwo.AddMarkerClass(markerBrowserNode2, _constraintClass.Marker2Transformationf,true);
                
            }
            else
            {
                entity2MarkerClass = AddMarkerClass(markerBrowserNode2, _constraintClass.Marker2Transformationf, true);
            }

            // Links the markers back to the joint so that hovering the joint or its motions can
            // draw both markers.
            _constraintClass.Entity1MarkerClass = entity1MarkerClass;
            _constraintClass.Entity2MarkerClass = entity2MarkerClass;
            this.m_constraintClassList.Add(_constraintClass);
           

        }

        public void AddMotionBrowserNode(ConstraintClass _constraintClass, MotionClass _motionClass)
        {
            // Builds a node labelled like Mate:1:(identifier) under the Motions top node, with the
            // icon of the constraint's first joint node and one new id. The constraint's reference
            // key is stored so hovering highlights the constrained entities.
            byte[] refKey = new byte[0];
            byte[] contextData = new byte[0];
            GetConstraintReferenceKey(_constraintClass.Constraint, ref refKey, ref contextData);
            string current_motionNodeIdentifier = _motionClass.GetNodeIdentifier();
            string _name = _constraintClass.Constraint.Name + ":(" + current_motionNodeIdentifier + ")";
            int searchID = m_browserNodesIdDictionary.Count + 6200;
            // Copies the icon from the joint's first node, so a motion node shows the same symbol
            // as its joint.
            ClientNodeResource current_ClientNodeResource = ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode.BrowserNodeDefinition).Icon;

            m_browserNodesIdDictionary.Add(searchID, _name);
            BrowserNode motionBrowserNode = AddBrowserNode(_name,current_motionNodeIdentifier,current_motionNodeIdentifier, searchID, current_ClientNodeResource, m_BrowserNode_motion, refKey, contextData);
            _motionClass.BrowserNode = motionBrowserNode;


        }

        public void AddDynamicPropertyBrowserNode(ConstraintClass _constraintClass, DynamicPropertyClass _dynamicPropertyClass)
        {
            byte[] refKey = new byte[0];
            byte[] contextData = new byte[0];
            GetConstraintReferenceKey(_constraintClass.Constraint, ref refKey, ref contextData);
            string current_dynPropertyNodeIdentifier = _dynamicPropertyClass.GetNodeIdentifier();
            string _name = _constraintClass.Constraint.Name + ":(" + current_dynPropertyNodeIdentifier + ")";
            BrowserNode currentParentNode = null;
            // Forces and torques go under Force/Torque, springs under Springs and dampers under
            // Dampers. The call relies on the property being one of these six subclasses, because
            // no other type gets a parent node.
            if (_dynamicPropertyClass is ForcePropertyClass || _dynamicPropertyClass is TorquePropertyClass)
            {
                currentParentNode = m_BrowserNode_externalForce;
            }
            else if (_dynamicPropertyClass is LinearSpringPropertyClass || _dynamicPropertyClass is RotarySpringPropertyClass)
            {
                currentParentNode = m_BrowserNode_spring;
            }
            else if (_dynamicPropertyClass is LinearDamperPropertyClass || _dynamicPropertyClass is RotaryDamperPropertyClass)
            {
                currentParentNode = m_BrowserNode_damper;
            }
               
            
            // Takes one id and stores the constraint's reference key, in the same way as
            // AddMotionBrowserNode.
            int searchID = m_browserNodesIdDictionary.Count + 6200;
            ClientNodeResource current_ClientNodeResource = ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode.BrowserNodeDefinition).Icon;
            m_browserNodesIdDictionary.Add(searchID, _name);
            BrowserNode dynamicPropertyBrowserNode = AddBrowserNode(_name, current_dynPropertyNodeIdentifier, current_dynPropertyNodeIdentifier, searchID, current_ClientNodeResource, currentParentNode, refKey, contextData);
            _dynamicPropertyClass.BrowserNode = dynamicPropertyBrowserNode;
        }


        /// <summary>
        /// Deleting the client definition takes the node out of the pane. Its id stays in the
        /// dictionary, so later ids keep rising.
        /// </summary>
        public void DeleteBrowserNode(BrowserNode _browserNode)
        {

            ((ClientBrowserNodeDefinition)_browserNode.BrowserNodeDefinition).Delete();
        }
        private void ClassifyConstraintAsJoint(AssemblyConstraint current_constraint, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2, out ClientNodeResource current_clientResource, out string _offset, out double _offsetValue)
        {
            // Defaults cover constraint types that are not in the switch: the type stays None,
            // both descriptions stay X, the offset is empty and the icon is mate. If a processor
            // throws, the message is shown and whatever was already written to the outputs stays.
            current_jointType = "None";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";
            _offset = "";
            _offsetValue = 0.0;
            current_clientResource = this.m_ClientResource_mate;
           
           
            try
            {
                switch (current_constraint.Type)
                {
                    // An angle joint's offset is the angle parameter, as an expression like 30 deg
                    // for the label and as a value for the label choice.
                    case ObjectTypeEnum.kAngleConstraintObject:
                        ProcessAngleConstraint(current_constraint, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                        current_clientResource=m_ClientResource_angle;
                        _offset = ((AngleConstraint)current_constraint).Angle.Expression;
                        _offsetValue = ((AngleConstraint)current_constraint).Angle.Value;
                        break;
                    // Flush and mate share the same geometry classification; only the icon and the
                    // offset source differ.
                    case ObjectTypeEnum.kFlushConstraintObject:
                        
                        ProcessMateConstraint(current_constraint, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                        current_clientResource = m_ClientResource_flush;
                        _offset = ((FlushConstraint)current_constraint).Offset.Expression;
                        _offsetValue = ((FlushConstraint)current_constraint).Offset.Value;
                        break;
                     case ObjectTypeEnum.kMateConstraintObject:
                         ProcessMateConstraint(current_constraint, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                         current_clientResource = m_ClientResource_mate;
                         _offset = ((MateConstraint)current_constraint).Offset.Expression;
                         _offsetValue = ((MateConstraint)current_constraint).Offset.Value;
                       break;
                     // An insert is always Revolute with no offset, so its label takes the short
                     // form, such as Insert:1(Revolute).
                     case ObjectTypeEnum.kInsertConstraintObject:
                         ProcessInsertConstraint(current_constraint, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                        current_clientResource=m_ClientResource_insert;
                        break;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        private void ProcessAngleConstraint(AssemblyConstraint current_constraint, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // The type is always Angle. Faces, work planes and work axes are named directly, while
            // an edge is named only when it is a straight line; anything else stays X.
            current_jointType = "Angle";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            try
            {
                if (current_constraint.EntityOne is Face)
                {
                    current_jointIdentifier1 = "Plane";
                }
                else if (current_constraint.EntityOne is WorkPlane)
                {
                    current_jointIdentifier1 = "Workplane";
                }
                else if (current_constraint.EntityOne is Edge)
                {
                    Edge entity1 = (Edge)current_constraint.EntityOne;

                    if (entity1.CurveType == CurveTypeEnum.kLineCurve)
                    {
                        current_jointIdentifier1 = "EdgeLinear";
                    }



                }
                else if (current_constraint.EntityOne is WorkAxis)
                {
                    current_jointIdentifier1 = "Workaxis";
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            // A separate try lets the second entity still be described when reading the first one
            // throws.
            try
            {
                if (current_constraint.EntityTwo is Face)
                {
                    current_jointIdentifier2 = "Plane";
                }
                else if (current_constraint.EntityTwo is WorkPlane)
                {
                    current_jointIdentifier2 = "Workplane";
                }
                else if (current_constraint.EntityTwo is Edge)
                {
                    Edge entity2 = (Edge)current_constraint.EntityTwo;
                    if (entity2.CurveType == CurveTypeEnum.kLineCurve)
                    {
                        current_jointIdentifier2 = "EdgeLinear";
                    }
                }
                else if (current_constraint.EntityTwo is WorkAxis)
                {
                    current_jointIdentifier2 = "Workaxis";
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        private void ProcessInsertConstraint(AssemblyConstraint current_constraint, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // Inspects no geometry: both sides are reported as circular edges.
            current_jointType = "Revolute";
            current_jointIdentifier1 = "EdgeCircular";
            current_jointIdentifier2 = "EdgeCircular";
        }

        private void ProcessMateConstraint(AssemblyConstraint current_constraint, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // Defaults for pairs that fall through: XMate with both descriptions X.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";
            //initialize Type
            object entity1 = current_constraint.EntityOne;
            Face face_entity1 = null;
            Edge edge_entity1 = null;
            Point point_entity1 = null;
            WorkPlane workplane_entity1 = null;
            WorkAxis workaxis_entity1 = null;
            WorkPoint workpoint_entity1 = null;
            object entity2 = current_constraint.EntityTwo;
            Face face_entity2 = null;
            Edge edge_entity2 = null;
            Point point_entity2 = null;
            WorkPlane workplane_entity2 = null;
            WorkAxis workaxis_entity2 = null;
            WorkPoint workpoint_entity2 = null;

            //CAST Type
            if (entity1 is Face)
            {
                face_entity1 = (Face)entity1;
            }
            else if (entity1 is Edge)
            {
                edge_entity1 = (Edge)entity1;
            }
            else if (entity1 is WorkPlane)
            {
                workplane_entity1 = (WorkPlane)entity1;
            }
            else if (entity1 is WorkAxis)
            {
                workaxis_entity1 = (WorkAxis)entity1;
            }
            else if (entity1 is WorkPoint)
            {
                workpoint_entity1 = (WorkPoint)entity1;
            }
            else if (entity1 is Point)
            {
                point_entity1 = (Point)entity1;
            }

            if (entity2 is Face)
            {
                face_entity2 = (Face)entity2;
            }
            else if (entity2 is Edge)
            {
                edge_entity2 = (Edge)entity2;
            }
            else if (entity2 is WorkPlane)
            {
                workplane_entity2 = (WorkPlane)entity2;
            }
            else if (entity2 is WorkAxis)
            {
                workaxis_entity2 = (WorkAxis)entity2;
            }
            else if (entity2 is WorkPoint)
            {
                workpoint_entity2 = (WorkPoint)entity2;
            }
            else if (entity2 is Point)
            {
                point_entity2 = (Point)entity2;
            }

            // Dispatches on the pair of entity kinds. Each helper takes its two kinds in a fixed
            // order, so when the constraint holds them the other way round the arguments are
            // swapped and the identifier outputs are swapped too. Identifier one then still
            // describes EntityOne; for example, a straight edge mated to a plane gives EdgeLinear
            // and Plane.
            if (face_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFaceFace(face_entity1, face_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateFaceEdge(face_entity1, edge_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (point_entity2 != null)
                {
                    ProcessMateFacePoint(face_entity1, point_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMateFaceWorkplane(face_entity1, workplane_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMateFaceWorkaxis(face_entity1, workaxis_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMateFaceWorkpoint(face_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
            else if (edge_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFaceEdge(face_entity2, edge_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateEdgeEdge(edge_entity1, edge_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (point_entity2 != null)
                {
                    ProcessMateEdgePoint(edge_entity1, point_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMateEdgeWorkplane(edge_entity1, workplane_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMateEdgeWorkaxis(edge_entity1, workaxis_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMateEdgeWorkpoint(edge_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
            else if (point_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFacePoint(face_entity2, point_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateEdgePoint(edge_entity2, point_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (point_entity2 != null)
                {
                    ProcessMatePointPoint(point_entity1, point_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMatePointWorkplane(point_entity1, workplane_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMatePointWorkaxis(point_entity1, workaxis_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMatePointWorkpoint(point_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
            else if (workplane_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFaceWorkplane(face_entity2, workplane_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateEdgeWorkplane(edge_entity2, workplane_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (point_entity2 != null)
                {
                    ProcessMatePointWorkplane(point_entity2, workplane_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMateWorkplaneWorkplane(workplane_entity1, workplane_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMateWorkplaneWorkaxis(workplane_entity1, workaxis_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMateWorkplaneWorkpoint(workplane_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
            else if (workaxis_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFaceWorkaxis(face_entity2, workaxis_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateEdgeWorkaxis(edge_entity2, workaxis_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (point_entity2 != null)
                {
                    ProcessMatePointWorkaxis(point_entity2, workaxis_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMateWorkplaneWorkaxis(workplane_entity2, workaxis_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMateWorkaxisWorkaxis(workaxis_entity1, workaxis_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMateWorkaxisWorkpoint(workaxis_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
            else if (workpoint_entity1 != null)
            {
                if (face_entity2 != null)
                {
                    ProcessMateFaceWorkpoint(face_entity2, workpoint_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (edge_entity2 != null)
                {
                    ProcessMateEdgeWorkpoint(edge_entity2, workpoint_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (point_entity2 != null)
                {
                    ProcessMatePointWorkpoint(point_entity2, workpoint_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workplane_entity2 != null)
                {
                    ProcessMateWorkplaneWorkpoint(workplane_entity2, workpoint_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workaxis_entity2 != null)
                {
                    ProcessMateWorkaxisWorkpoint(workaxis_entity2, workpoint_entity1, out current_jointType, out current_jointIdentifier2, out current_jointIdentifier1);
                }
                else if (workpoint_entity2 != null)
                {
                    ProcessMateWorkpointWorkpoint(workpoint_entity1, workpoint_entity2, out current_jointType, out current_jointIdentifier1, out current_jointIdentifier2);
                }
            }
        }

        private void ProcessMateFaceFace(Face face_entity1, Face face_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // Plane with plane gives Planar; any mix of cylinders and cones gives Cylindrical;
            // plane with cylinder or cone gives LineInPlane; plane with sphere gives PointInPlane;
            // sphere with cylinder or cone gives PointInLine; sphere with sphere gives Spherical.
            // Swapping the faces swaps the descriptions but keeps the type, and other surface
            // kinds stay XMate.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "Planar";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Plane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Cyl";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "PointInPlane";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Sph";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Cone";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Plane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Cyl";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Sph";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Cone";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "PointInPlane";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Plane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Cyl";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "Spherical";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Sph";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Cone";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Plane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Cyl";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Sph";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface && face_entity2.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Cone";
            }
        }

        /// <summary>
        /// Plane with a line gives LineInPlane and with a circle gives Planar. Cylinder or cone
        /// with a line gives Cylindrical and with a circle gives LineInPlane. Sphere with a line
        /// gives PointInLine and with a circle gives PointInPlane. Other surfaces or curves keep
        /// XMate.
        /// </summary>
        private void ProcessMateFaceEdge(Face face_entity1, Edge edge_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                if (edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
                {
                    current_jointType = "LineInPlane";
                    current_jointIdentifier1 = "Plane";
                    current_jointIdentifier2 = "EdgeLinear";

                }
                else if (edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
                {
                    current_jointType = "Planar";
                    current_jointIdentifier1 = "Plane";
                    current_jointIdentifier2 = "EdgeCircular";


                }
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {

                if (edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
                {
                    current_jointType = "Cylindrical";
                    current_jointIdentifier1 = "Cyl";
                    current_jointIdentifier2 = "EdgeLinear";

                }
                else if (edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
                {
                    current_jointType = "LineInPlane";
                    current_jointIdentifier1 = "Cyl";
                    current_jointIdentifier2 = "EdgeCircular";

                }
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {

                if (edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
                {
                    current_jointType = "PointInLine";
                    current_jointIdentifier1 = "Sph";
                    current_jointIdentifier2 = "EdgeLinear";

                }
                else if (edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
                {
                    current_jointType = "PointInPlane";
                    current_jointIdentifier1 = "Sph";
                    current_jointIdentifier2 = "EdgeCircular";

                }
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {

                if (edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
                {
                    current_jointType = "Cylindrical";
                    current_jointIdentifier1 = "Cone";
                    current_jointIdentifier2 = "EdgeLinear";

                }
                else if (edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
                {
                    current_jointType = "LineInPlane";
                    current_jointIdentifier1 = "Cone";
                    current_jointIdentifier2 = "EdgeCircular";

                }
            }
        }

        private void ProcessMateFacePoint(Face face_entity1, Point point_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void ProcessMateFaceWorkplane(Face face_entity1, WorkPlane workplane_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A planar face gives Planar, a cylinder or cone gives LineInPlane and a sphere gives
            // PointInPlane; the work plane is always the second description.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "Planar";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Workplane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Workplane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "PointInPlane";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Workplane";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Workplane";
            }
        }

        private void ProcessMateFaceWorkaxis(Face face_entity1, WorkAxis workaxis_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A planar face gives LineInPlane, a cylinder or cone gives Cylindrical and a sphere
            // gives PointInLine.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Workaxis";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Workaxis";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Workaxis";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Workaxis";
            }
        }

        private void ProcessMateFaceWorkpoint(Face face_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A planar face gives PointInPlane, a cylinder or cone gives PointInLine and a sphere
            // gives Spherical.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (face_entity1.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
            {
                current_jointType = "PointInPlane";
                current_jointIdentifier1 = "Plane";
                current_jointIdentifier2 = "Workpoint";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Cyl";
                current_jointIdentifier2 = "Workpoint";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kSphereSurface)
            {
                current_jointType = "Spherical";
                current_jointIdentifier1 = "Sph";
                current_jointIdentifier2 = "Workpoint";
            }
            else if (face_entity1.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "Cone";
                current_jointIdentifier2 = "Workpoint";
            }
        }

        private void ProcessMateEdgeEdge(Edge edge_entity1, Edge edge_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // Two circles or two lines give Cylindrical, and a circle with a line in either order
            // gives LineInPlane. Other curve kinds keep XMate.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (edge_entity1.CurveType == CurveTypeEnum.kCircleCurve && edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "EdgeCircular";
                current_jointIdentifier2 = "EdgeCircular";

            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kCircleCurve && edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "EdgeCircular";
                current_jointIdentifier2 = "EdgeLinear";

            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kLineCurve && edge_entity2.CurveType == CurveTypeEnum.kCircleCurve)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "EdgeLinear";
                current_jointIdentifier2 = "EdgeCircular";

            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kLineCurve && edge_entity2.CurveType == CurveTypeEnum.kLineCurve)
            {
                current_jointType = "Cylindrical";
                current_jointIdentifier1 = "EdgeLinear";
                current_jointIdentifier2 = "EdgeLinear";

            }
        }

        private void ProcessMateEdgePoint(Edge edge_entity1, Point point_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void ProcessMateEdgeWorkplane(Edge edge_entity1, WorkPlane workplane_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A line on a work plane gives LineInPlane and a circle gives Planar.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (edge_entity1.CurveType == CurveTypeEnum.kLineCurve)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "EdgeLinear";
                current_jointIdentifier2 = "Workplane";
            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kCircleCurve)
            {
                current_jointType = "Planar";
                current_jointIdentifier1 = "EdgeCircular";
                current_jointIdentifier2 = "Workplane";
            }
        }

        private void ProcessMateEdgeWorkaxis(Edge edge_entity1, WorkAxis workaxis_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A line with a work axis gives LineInPlane and a circle gives Planar.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (edge_entity1.CurveType == CurveTypeEnum.kLineCurve)
            {
                current_jointType = "LineInPlane";
                current_jointIdentifier1 = "EdgeLinear";
                current_jointIdentifier2 = "Workaxis";
            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kCircleCurve)
            {
                current_jointType = "Planar";
                current_jointIdentifier1 = "EdgeCircular";
                current_jointIdentifier2 = "Workaxis";
            }
        }

        private void ProcessMateEdgeWorkpoint(Edge edge_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // A line with a work point gives PointInLine and a circle gives PointInPlane.
            current_jointType = "XMate";
            current_jointIdentifier1 = "X";
            current_jointIdentifier2 = "X";

            if (edge_entity1.CurveType == CurveTypeEnum.kLineCurve)
            {
                current_jointType = "PointInLine";
                current_jointIdentifier1 = "EdgeLinear";
                current_jointIdentifier2 = "Workpoint";
            }
            else if (edge_entity1.CurveType == CurveTypeEnum.kCircleCurve)
            {
                current_jointType = "PointInPlane";
                current_jointIdentifier1 = "EdgeCircular";
                current_jointIdentifier2 = "Workpoint";
            }
        }

        private void ProcessMatePointPoint(Point point_entity1, Point point_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void ProcessMatePointWorkplane(Point point_entity1, WorkPlane workplane_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void ProcessMatePointWorkaxis(Point point_entity1, WorkAxis workaxis_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void ProcessMatePointWorkpoint(Point point_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        private void ProcessMateWorkplaneWorkplane(WorkPlane workplane_entity1, WorkPlane workplane_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            // Pairs of work features map to fixed types without inspecting geometry: plane-plane
            // Planar, plane-axis LineInPlane, plane-point PointInPlane, axis-axis Cylindrical,
            // axis-point PointInLine, point-point Spherical.
            current_jointType = "Planar";
            current_jointIdentifier1 = "Workplane";
            current_jointIdentifier2 = "Workplane";
        }

        private void ProcessMateWorkplaneWorkaxis(WorkPlane workplane_entity1, WorkAxis workaxis_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "LineInPlane";
            current_jointIdentifier1 = "Workplane";
            current_jointIdentifier2 = "Workaxis";
        }

        private void ProcessMateWorkplaneWorkpoint(WorkPlane workplane_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "PointInPlane";
            current_jointIdentifier1 = "Workplane";
            current_jointIdentifier2 = "Workpoint";
        }

        private void ProcessMateWorkaxisWorkaxis(WorkAxis workaxis_entity1, WorkAxis workaxis_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "Cylindrical";
            current_jointIdentifier1 = "Workaxis";
            current_jointIdentifier2 = "Workaxis";
        }

        private void ProcessMateWorkaxisWorkpoint(WorkAxis workaxis_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "PointInLine";
            current_jointIdentifier1 = "Workaxis";
            current_jointIdentifier2 = "Workpoint";
        }

        private void ProcessMateWorkpointWorkpoint(WorkPoint workpoint_entity1, WorkPoint workpoint_entity2, out string current_jointType, out string current_jointIdentifier1, out string current_jointIdentifier2)
        {
            current_jointType = "Spherical";
            current_jointIdentifier1 = "Workpoint";
            current_jointIdentifier2 = "Workpoint";
        }


        private OccurrenceClass GetOccurrence1ForConstraint(AssemblyConstraint current_constraint)
        {
            // Matches the constraint's first occurrence by display name against the stored names
            // and stops at the first match. Any exception while reading it is treated as no match,
            // so the result is null.
            OccurrenceClass _occurrenceClass1 = null;

            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    if (current_constraint.OccurrenceOne._DisplayName == _occurrenceClass.OccurrenceName)
                    {
                        _occurrenceClass1 = _occurrenceClass;
                        break;
                    }
                }
            }
            catch
            {
            }
            return _occurrenceClass1;
        }
        /// <summary>
        /// Same lookup for the constraint's second occurrence.
        /// </summary>
        private OccurrenceClass GetOccurrence2ForConstraint(AssemblyConstraint current_constraint)
        {
            OccurrenceClass _occurrenceClass2 = null;

            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    if (current_constraint.OccurrenceTwo._DisplayName == _occurrenceClass.OccurrenceName)
                    {
                        _occurrenceClass2 = _occurrenceClass;
                        break;
                    }
                }
            }
            catch
            {
            }
            return _occurrenceClass2;
        }
        private void BuildOccurrenceNodes(ComponentOccurrences _occurrences, BrowserNode parentNode, int level, OccurrenceClass _parentSubAssyOccurrenceClass)
        {
            // Creates the Grounded Markers folder first, using one id, then builds one node per
            // occurrence in the given collection. Only that collection is walked; nested
            // occurrences are not visited here.
            int searchID = m_browserNodesIdDictionary.Count + 6200;
            m_browserNodesIdDictionary.Add(searchID, "FixedMarkers");
            m_BrowserNode_fixedMarkers = AddBrowserNode("Markers", "Markers", "Markers", searchID, m_ClientResource_marker, m_BrowserNode_fixed);

            foreach (ComponentOccurrence current_occurrence in _occurrences)
            {
                BuildEachOccurrenceNode(current_occurrence, parentNode, level, _parentSubAssyOccurrenceClass);
            }
            
        }
        private void BuildEachOccurrenceNode(ComponentOccurrence current_occurrence, BrowserNode parentNode, int level, OccurrenceClass _parentSubAssyOccurrenceClass)
        {
            byte[] refKey = new byte[0];
            byte[] contextData = new byte[0];
            BrowserNode current_parentNode;
            BrowserNode occurrenceBrowserNode;
            ClientNodeResource current_clientResource;
            //set part or assembly
            bool isNodeAssembly;
            // Assemblies get the assembly icon and parts get the part icon; the flag is also
            // stored in the OccurrenceClass.
            if (current_occurrence.DefinitionDocumentType == DocumentTypeEnum.kAssemblyDocumentObject)
            {
                isNodeAssembly = true;
                current_clientResource = m_ClientResource_am;
            }
            else
            {
                isNodeAssembly = false;
                current_clientResource = m_ClientResource_pm;
            }

            
            string nodeType = "";
            // At level 0 the parent is chosen by grounded state and parentNode is ignored; the
            // tooltip becomes fixedOccurrence or movableOccurrence, which the hover handler
            // recognises. Deeper levels use the given parent with tooltip nonRootOccurrence.
            if (level == 0)
            {
                if (current_occurrence.Grounded)
                {
                    current_parentNode = m_BrowserNode_fixed;
                    nodeType = "fixedOccurrence";
                }
                else
                {
                    current_parentNode = m_BrowserNode_movable;
                    nodeType = "movableOccurrence";
                }
            }
            else
            {
                current_parentNode = parentNode;
                nodeType = "nonRootOccurrence";
            }
            // Takes three ids: the occurrence, its Markers folder at +1 and its Component Origin
            // marker at +2. For example, right after the Grounded folder took 6200, the first
            // occurrence uses 6201 to 6203.
            int searchID = m_browserNodesIdDictionary.Count + 6200;
            m_browserNodesIdDictionary.Add(searchID, current_occurrence.Name);
            // The occurrence's reference key is stored on its node so that hovering can bind back
            // to it and highlight it.
            GetOccurrenceReferenceKey(current_occurrence, ref refKey, ref contextData);
            occurrenceBrowserNode = AddBrowserNode(current_occurrence.Name, nodeType, nodeType, searchID, current_clientResource, current_parentNode, refKey, contextData);
            OccurrenceClass current_occurrenceClass = new OccurrenceClass(searchID, current_occurrence, occurrenceBrowserNode, isNodeAssembly, current_occurrence.Name, level, refKey, contextData, _parentSubAssyOccurrenceClass);
            this.m_occurrenceClassList.Add(current_occurrenceClass);
            m_browserNodesIdDictionary.Add(searchID + 1, current_occurrence.Name + " Markers");
            BrowserNode markersBrowserNode = AddBrowserNode("Markers", "Markers", "Markers", searchID + 1, m_ClientResource_marker, occurrenceBrowserNode);
            current_occurrenceClass.MarkersBrowserNode = markersBrowserNode;
            
            m_browserNodesIdDictionary.Add(searchID + 2, current_occurrence.Name + " Component Origin Marker");
            BrowserNode originMarkerBrowserNode = AddBrowserNode("Component Origin", "Marker", "Marker", searchID + 2, m_ClientResource_marker, markersBrowserNode);
            current_occurrenceClass.AddOriginMarkerClass(originMarkerBrowserNode);

        }
        private void GetOccurrenceReferenceKey(ComponentOccurrence _occurrence, ref byte[] _refKey, ref byte[] _contextData)
        {
            // Creates a key context, gets the occurrence's key in that context and saves the
            // context to bytes. Both arrays are needed later, because binding loads the context
            // from its bytes before resolving the key.
            int contextID = m_inventorApplication.ActiveDocument.ReferenceKeyManager.CreateKeyContext();
            _occurrence.GetReferenceKey(ref _refKey, contextID);
            m_inventorApplication.ActiveDocument.ReferenceKeyManager.SaveContextToArray(contextID, ref _contextData);
        }
        private ComponentOccurrence GetOccurrenceFromReferenceKey(ref byte[] _refKey, ref byte[] _contextData)
        {
            try
            {
                int contextID = m_inventorApplication.ActiveDocument.ReferenceKeyManager.LoadContextFromArray(ref _contextData);
                object context = new object();

                ComponentOccurrence _occurrence = (ComponentOccurrence)m_inventorApplication.ActiveDocument.ReferenceKeyManager.BindKeyToObject(ref _refKey, contextID, ref context);

                return _occurrence;
            }
            catch
            {
                return null;
            }
        }
        
        private object GetObjectFromReferenceKey(ref byte[] _refKey, ref byte[] _contextData)
        {
            // Restores the saved key context and binds the key back to the live object. Binding
            // errors are not caught here.
            int contextID = m_inventorApplication.ActiveDocument.ReferenceKeyManager.LoadContextFromArray(ref _contextData);
            object context = new object();
            object _object = m_inventorApplication.ActiveDocument.ReferenceKeyManager.BindKeyToObject(ref _refKey, contextID, ref context);

            return _object;
        }
        private void GetConstraintReferenceKey(AssemblyConstraint _constraint, ref byte[] _refKey, ref byte[] _contextData)
        {
            // Same key-and-context capture as GetOccurrenceReferenceKey, but for a constraint.
            int contextID = m_inventorApplication.ActiveDocument.ReferenceKeyManager.CreateKeyContext();
            _constraint.GetReferenceKey(ref _refKey, contextID);
            m_inventorApplication.ActiveDocument.ReferenceKeyManager.SaveContextToArray(contextID, ref _contextData);
        }

        private AssemblyConstraint GetConstraintFromReferenceKey(ref byte[] _refKey, ref byte[] _contextData)
        {
            int contextID = m_inventorApplication.ActiveDocument.ReferenceKeyManager.LoadContextFromArray(ref _contextData);
            object context = new object();

            AssemblyConstraint _constraint = (AssemblyConstraint)m_inventorApplication.ActiveDocument.ReferenceKeyManager.BindKeyToObject(ref _refKey, contextID, ref context);

            return _constraint;
        }

        private BrowserNode AddBrowserNode(string _nodeName, string _tooltip, string _stateIconToolTip, int _id, ClientNodeResource _ClientNodeResource, BrowserNode _parentNode, Array _refKey, Array _contextData)
        {
            // Creates the definition with the given id, icon and tooltip and adds it under the
            // parent. It then opens the Highlight attribute set on the definition and stores
            // RefKey and ContextData there, which the hover handler reads back.
            ClientBrowserNodeDefinition _nodeDefinition = m_browserPanes.CreateBrowserNodeDefinition(_nodeName, _id, _ClientNodeResource, _tooltip, Type.Missing, Type.Missing, _stateIconToolTip);
            BrowserNodeDefinition _browserNodeDefinition = (BrowserNodeDefinition)_nodeDefinition;
            BrowserNode _childBrowserNode = _parentNode.AddChild(_browserNodeDefinition);
            ObjectCollection nodeObjects = m_inventorApplication.TransientObjects.CreateObjectCollection(null);
            nodeObjects.Add(_nodeDefinition);
            try
            {
                AttributeSetsEnumerator namedAttributeSets = m_inventorApplication.ActiveDocument.AttributeManager.OpenAttributeSets(nodeObjects, "Highlight");
                foreach (AttributeSet node in namedAttributeSets)
                {

                    try
                    {
                        // An existing byte-array attribute is overwritten. If reading or writing
                        // it fails, for example because it is absent, the catch adds it as a new
                        // byte-array attribute.
                        Inventor.Attribute refKeyAttrib = node["RefKey"];
                        byte[] refKeyValueTest = refKeyAttrib.Value as byte[];
                        if (refKeyValueTest == null)
                        {
                            refKeyAttrib.Delete();

                        }
                        refKeyAttrib.Value = (byte[])_refKey;
                    }
                    catch
                    {
                        node.Add("RefKey", ValueTypeEnum.kByteArrayType, (byte[])_refKey);
                    }
                    try
                    {
                        // Same update-or-add handling for the saved key context.
                        Inventor.Attribute contextDataAttrib = node["ContextData"];
                        byte[] contextDataValueTest = contextDataAttrib.Value as byte[];
                        if (contextDataValueTest == null)
                        {
                            contextDataAttrib.Delete();

                        }
                        contextDataAttrib.Value = (byte[])_contextData;
                    }
                    catch
                    {
                        node.Add("ContextData", ValueTypeEnum.kByteArrayType, (byte[])_contextData);
                    }
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            return _childBrowserNode;
        }

        private BrowserNode AddBrowserNode(string _nodeName, string _tooltip, string _stateIconToolTip, int _id, ClientNodeResource _ClientNodeResource, BrowserNode _parentNode)
        {
            // Creates no attributes, so nodes made here, such as top nodes, marker nodes and
            // Markers folders, resolve no objects on hover.
            ClientBrowserNodeDefinition _nodeDefinition = m_browserPanes.CreateBrowserNodeDefinition(_nodeName, _id, _ClientNodeResource, _tooltip, Type.Missing, Type.Missing, _stateIconToolTip);
            BrowserNodeDefinition _browserNodeDefinition = (BrowserNodeDefinition)_nodeDefinition;
            BrowserNode _childBrowserNode = _parentNode.AddChild(_browserNodeDefinition);
            
            return _childBrowserNode;
        }
        private ClientNodeResource AddBMPAsClientNodeResource(Bitmap _bitmap, int id)
        {
            //Set the icons
            stdole.IPictureDisp ipicture = Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPictureDisp(_bitmap);
            // The bitmap is converted to an IPictureDisp with the Visual Basic compatibility
            // helper before it is registered under the shared client id.
            ClientNodeResource _clientNodeResource = m_clientNodeResources.Add(m_inmotionIdentifier, id, ipicture);
            return _clientNodeResource;
        }


        public void HighlightSelectedConstraintNode(BrowserNodeDefinition _nodeDefinition)
        {
            // Replaces whatever was highlighted with both entities of the joint behind the node.
            // The definition must belong to a joint node; for any other node the lookup returns
            // null.
            m_highlightSet.Clear();
            ConstraintClass _constraintClass = GetConstraintClassFromNodeDefinition(_nodeDefinition);
            m_highlightSet.AddItem(_constraintClass.Constraint.EntityOne);
            m_highlightSet.AddItem(_constraintClass.Constraint.EntityTwo);

        }


        public void HighlightSelectedMarkerNode(BrowserNodeDefinition _nodeDefinition)
        {
            MarkerClass _markerClass = GetMarkerClassFromBrowserNodeDefinition(_nodeDefinition);
            HighlightMarker(_markerClass, m_markerILength, m_markerIThickness);
            m_inventorApplication.ActiveView.Update();


        }

        public void HighlightSelectedMotionOrDynamicPropertyNode(ConstraintClass _constraintClass)
        {
            MarkerClass _markerClass1 = _constraintClass.Entity1MarkerClass;
            MarkerClass _markerClass2 = _constraintClass.Entity2MarkerClass;
            HighlightMarker(_markerClass1, m_markerILength, m_markerIThickness);
            HighlightMarker(_markerClass2, m_markerJLength, m_markerJThickness);
            m_inventorApplication.ActiveView.Update();
            
        }
        public void ClearMarkerHighlightDataSetsAndClientGraphics()
        {
            // Always deletes item 1. The collections are one-based and shrink with each delete, so
            // the loop ends when both are empty.
            while (m_graphicsDataSetsMarkerHighlight.Count > 0)
            {
                m_graphicsDataSetsMarkerHighlight[1].Delete();
            }
            while (m_clientGraphicsMarkerHighlight.Count > 0)
            {
                m_clientGraphicsMarkerHighlight[1].Delete();
            }
            m_inventorApplication.ActiveView.Update();
        }

        public ConstraintClass GetConstraintClassFromNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            // Matches either joint node by reference. The loop does not stop, so if several
            // entries matched, the last one would win; no match returns null.
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (Object.ReferenceEquals(current_constraintClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
                else if (Object.ReferenceEquals(current_constraintClass.BrowserNode2.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Finds the joint that owns a rotation node. Joints without a rotation are skipped so
        /// their null slot is never dereferenced.
        /// </summary>
        public ConstraintClass GetConstraintClassFromRotationNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.RotationClass != null && Object.ReferenceEquals(current_constraintClass.RotationClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }
        /// <summary>
        /// Same search for translation nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromTranslationNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.TranslationClass != null && Object.ReferenceEquals(current_constraintClass.TranslationClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Same search for force property nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromForceNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.ForcePropertyClass != null && Object.ReferenceEquals(current_constraintClass.ForcePropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }
        /// <summary>
        /// Same search for torque property nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromTorqueNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.TorquePropertyClass != null && Object.ReferenceEquals(current_constraintClass.TorquePropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Same search for linear spring nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromLinearSpringNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.LinearSpringPropertyClass != null && Object.ReferenceEquals(current_constraintClass.LinearSpringPropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Same search for linear damper nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromLinearDamperNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.LinearDamperPropertyClass != null && Object.ReferenceEquals(current_constraintClass.LinearDamperPropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Same search for rotary spring nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromRotarySpringNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.RotarySpringPropertyClass != null && Object.ReferenceEquals(current_constraintClass.RotarySpringPropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }

        /// <summary>
        /// Same search for rotary damper nodes.
        /// </summary>
        public ConstraintClass GetConstraintClassFromRotaryDamperNodeDefinition(BrowserNodeDefinition _nodeDefinition)
        {
            ConstraintClass _constraintClass = null;
            foreach (ConstraintClass current_constraintClass in this.m_constraintClassList)
            {
                if (current_constraintClass.RotaryDamperPropertyClass != null && Object.ReferenceEquals(current_constraintClass.RotaryDamperPropertyClass.BrowserNode.BrowserNodeDefinition, _nodeDefinition))
                {
                    _constraintClass = current_constraintClass;
                }
            }
            return _constraintClass;
        }
        public OccurrenceClass GetOccurrenceClassFromSelectSet()
        {
            // The first selected item must be a browser node definition. An empty selection or
            // another object type makes the index or the cast throw. Only occurrence nodes are
            // compared, and null means none matched.
            OccurrenceClass _occurrenceClass = null;
            SelectSet _SelectSet = m_assemblyDocument.SelectSet;
            BrowserNodeDefinition _selectedNodeDefinition = (BrowserNodeDefinition)_SelectSet[1];
            foreach (OccurrenceClass _currentOccurrenceClass in this.m_occurrenceClassList)
            {
                if (Object.ReferenceEquals(_currentOccurrenceClass.BrowserNode.BrowserNodeDefinition, _selectedNodeDefinition))
                {
                    _occurrenceClass = _currentOccurrenceClass;
                }
            }
            return _occurrenceClass;

        }

        public void ClearHighlightSet()
        {
            this.m_highlightSet.Clear();
        }
        private void m_documentEvents_OnChangeSelectSet(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
            if (m_userInterfaceManager.ActiveEnvironment.InternalName == "INxMotionEnvironment" && m_assemblyDocument.BrowserPanes.ActivePane.Name == "IN-Motion")
            {
                SelectSet _SelectSet = m_assemblyDocument.SelectSet;
                try
                {
                    BrowserNodeDefinition _selectedNodeDefinition = (BrowserNodeDefinition)_SelectSet[1];
                    switch (_selectedNodeDefinition.ToolTipText)
                    {
                        case "Revolute":
                            break;
                        case "Cylindrical":
                            break;
                        case "Planar":
                            break;
                        case "Occurrence":
                            break;
                        case "Marker":
                            break;
                        default:
                            break;
                    }


                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns the node stored when the context menu last opened, which is the same value as
        /// SelectedBrowserNodeDefinition.
        /// </summary>
        public BrowserNodeDefinition GetSelectedNodeDefinition()
        {
            return m_selectedBrowserNodeDefinition;

        }
        public void ShowSelectedMarker(BrowserNodeDefinition _NodeDefinition)
        {
            // Searches occurrence-owned markers and then session markers, and shows every one
            // whose node matches. Exceptions are swallowed, so a failure simply leaves the
            // remaining markers unchanged.
            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                    {
                        if (Object.ReferenceEquals(_markerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                        {
                            _occurrenceClass.ShowMarker(_markerClass);
                        }
                    }
                }
                foreach (MarkerClass _markerClass in m_markerClassList)
                {
                    if (Object.ReferenceEquals(_markerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                    {
                        ShowMarker(_markerClass);
                    }

                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same search as ShowSelectedMarker, but it hides. Session markers are hidden by clearing
        /// their coordinate sets.
        /// </summary>
        public void HideSelectedMarker(BrowserNodeDefinition _NodeDefinition)
        {
            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                    {
                        if (Object.ReferenceEquals(_markerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                        {
                            _occurrenceClass.HideMarker(_markerClass);
                        }
                    }
                }
                foreach (MarkerClass _markerClass in m_markerClassList)
                {
                    if (Object.ReferenceEquals(_markerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                    {
                        HideMarker(_markerClass);
                    }

                }
            }
            catch
            {
            }
        }


        private void m_userInputEvents_OnContextMenu(SelectionDeviceEnum SelectionDevice, NameValueMap AdditionalInfo, CommandBar CommandBar)
        {

            // Acts only on browser right-clicks while the IN-Motion environment and the IN-Motion
            // pane are active; other context menus are left untouched.
            SelectSet _SelectSet = m_assemblyDocument.SelectSet;
            if (SelectionDevice == SelectionDeviceEnum.kBrowserSelection
                && m_userInterfaceManager.ActiveEnvironment.InternalName == "INxMotionEnvironment"
                && m_assemblyDocument.BrowserPanes.ActivePane.Name == "IN-Motion")
            {


                
                try
                {

                    BrowserNodeDefinition _selectedNodeDefinition = (BrowserNodeDefinition)_SelectSet[1];
                    // Removes the existing controls so that IN-Motion nodes show only the buttons
                    // added below; an unrecognised tooltip leaves the menu empty.
                    DeleteAllContextMenuControls(CommandBar);
                    MarkerClass current_markerClass;
                    // Chooses buttons by tooltip. Revolute offers rotation and rotary dynamics;
                    // Cylindrical adds translation and linear dynamics; other joint types get only
                    // the force and torque graph. Motion and property nodes get edit, graph and
                    // delete buttons.
                    switch (_selectedNodeDefinition.ToolTipText)
                    {
                        case "Revolute":

                            CommandBar.Controls.AddButton(m_setRotationButton);
                            CommandBar.Controls.AddButton(m_allowZRotationButton);
                            CommandBar.Controls.AddButton(m_addJointTorqueButton);
                            CommandBar.Controls.AddButton(m_addJointRotarySpringButton);
                            CommandBar.Controls.AddButton(m_addJointRotaryDamperButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "Cylindrical":
                            CommandBar.Controls.AddButton(m_setRotationButton);
                            CommandBar.Controls.AddButton(m_allowZRotationButton);
                            CommandBar.Controls.AddButton(m_setTranslationButton);
                            CommandBar.Controls.AddButton(m_addJointForceButton);
                            CommandBar.Controls.AddButton(m_addJointLinearSpringButton);
                            CommandBar.Controls.AddButton(m_addJointLinearDamperButton);
                            CommandBar.Controls.AddButton(m_addJointTorqueButton);
                            CommandBar.Controls.AddButton(m_addJointRotarySpringButton);
                            CommandBar.Controls.AddButton(m_addJointRotaryDamperButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "Planar":
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "Spherical":
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            
                            break;
                        case "PointInLine":
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "PointInPlane":
                            
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);

                            break;
                        case "LineInPlane":
                            
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "Angle":
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            break;
                        case "Marker":
                            // A marker node offers hide when it is shown and show when it is
                            // hidden. The lookup returns null for an unknown node, which ends in
                            // the swallowed exception below.
                            current_markerClass = this.GetMarkerClassFromBrowserNodeDefinition(_selectedNodeDefinition);
                            
                            if (current_markerClass.IsShowMarker)
                            {
                                CommandBar.Controls.AddButton(this.m_hideMarkerButton);
                            }
                            else
                            {
                                CommandBar.Controls.AddButton(this.m_showMarkerButton);
                            }

                            // Trace settings appear only for markers on a movable occurrence. The
                            // nil test comes first, so Occurrence is never read for session-owned
                            // markers.
                            if (!current_markerClass.IsOccurrenceNil && !current_markerClass.Occurrence.Grounded)
                            {
                                CommandBar.Controls.AddButton(this.m_traceSettingsButton); }
                            CommandBar.Controls.AddButton(this.m_showPlotButton);
                            CommandBar.Controls.AddButton(this.m_deletePlotButton);

                            break;
                        case "Rotation":
                            CommandBar.Controls.AddButton(m_setRotationButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteMotionButton);
                            break;
                        case "Translation":
                            CommandBar.Controls.AddButton(m_setTranslationButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteMotionButton);
                            break;
                        case "Force":
                            CommandBar.Controls.AddButton(m_addJointForceButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        case "Torque":
                            CommandBar.Controls.AddButton(m_addJointTorqueButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        case "Linear Spring":
                            CommandBar.Controls.AddButton(m_addJointLinearSpringButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        case "Linear Damper":
                            CommandBar.Controls.AddButton(m_addJointLinearDamperButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        case "Rotary Spring":
                            CommandBar.Controls.AddButton(m_addJointRotarySpringButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        case "Rotary Damper":
                            CommandBar.Controls.AddButton(m_addJointRotaryDamperButton);
                            CommandBar.Controls.AddButton(m_showForceTorqueGraphButton);
                            CommandBar.Controls.AddButton(m_deleteDynamicPropertyButton);
                            break;
                        default: break;

                    }
                    // Stored only when the menu was built without an exception, so later commands
                    // act on the node that was right-clicked.
                    this.m_selectedBrowserNodeDefinition = _selectedNodeDefinition;

                }
                catch
                {
                }


            }
        }

        public MarkerClass GetMarkerClassFromBrowserNodeDefinition(BrowserNodeDefinition _NodeDefinition)
        {
            // Searches occurrence-owned markers first and then session markers. A later match
            // overwrites an earlier one, and no match returns null.
            MarkerClass _markerClass = null;
            foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
            {
                foreach (MarkerClass _currentMarkerClass in _occurrenceClass.MarkerClassList)
                {
                    if (Object.ReferenceEquals(_currentMarkerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                    {
                        _markerClass = _currentMarkerClass;
                        
                    }
                }
            }
            foreach (MarkerClass _currentMarkerClass in m_markerClassList)
            {
                if (Object.ReferenceEquals(_currentMarkerClass.BrowserNode.BrowserNodeDefinition, _NodeDefinition))
                {
                    _markerClass = _currentMarkerClass;
                }

            }
            return _markerClass;
        }
        public void RefreshMarkerSize()
        {
            // Redraws only the markers that are shown, each in the graphics data of its owner,
            // occurrence or session, then updates the view once.
            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                    {
                        if (_markerClass.IsShowMarker)
                        {
                            _markerClass.RefreshMarkerSize(_occurrenceClass.GraphicsDataSetsMarker);
                        }
                    }
                }
                foreach (MarkerClass _markerClass in m_markerClassList)
                {
                    if (_markerClass.IsShowMarker)
                    {
                        _markerClass.RefreshMarkerSize(m_graphicsDataSetsOccurrenceNilMarkers);
                    }
                }
                m_inventorApplication.ActiveView.Update();
            }
            catch (Exception)
            {

            }
        }
        public void RefreshMarkersFromAssemblyEnvironment()
        {
            // Makes visible again every marker flagged as shown, for example after returning from
            // the assembly environment.
            try
            {
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {
                    foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                    {
                        if (_markerClass.IsShowMarker)
                        {
                            _markerClass.MakeMarkerVisible();
                        }
                    }
                }
                foreach (MarkerClass _markerClass in m_markerClassList)
                {
                    if (_markerClass.IsShowMarker)
                    {
                        _markerClass.MakeMarkerVisible();
                    }
                }
                m_inventorApplication.ActiveView.Update();
            }
            catch (Exception)
            {

            }
        }
        public void HideMarkersInAssemblyEnvironment()
        {
            // Hides only markers flagged as shown; RefreshMarkersFromAssemblyEnvironment uses the
            // same test to bring them back.
            foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
            {
                foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                {
                    if (_markerClass.IsShowMarker)
                    {
                        _markerClass.MakeMarkerInvisible();
                    }
                }
            }
            foreach (MarkerClass _markerClass in m_markerClassList)
            {
                if (_markerClass.IsShowMarker)
                {
                    _markerClass.MakeMarkerInvisible();
                }
            }
            m_inventorApplication.ActiveView.Update();
        }
        private ButtonDefinition GetContextMenuButtonDefinition(string _internalName)
        {
            // Returns the matching definition from the context menu category, or null when none
            // matches. Every item is cast to ButtonDefinition as it is enumerated.
            ButtonDefinition _selectedControlDefinition = null;
            foreach (ButtonDefinition _controlDefinition in m_contextMenuCategory)
            {
                if (_controlDefinition.InternalName == _internalName)
                {
                    _selectedControlDefinition = _controlDefinition;
                }
            }
            return _selectedControlDefinition;
        }
        private void DeleteAllContextMenuControls(CommandBar CommandBar)
        {
            
            // Deletes each control currently in the command bar.
            foreach (CommandBarControl _control in CommandBar.Controls)
            {
                _control.Delete();
            }
        }
        private CommandCategory GetContextMenuCategory()
        {
            // Finds the category by internal name; the last match wins and null means it was not
            // found.
            CommandCategories _commandCategories = m_inventorApplication.CommandManager.CommandCategories;
            CommandCategory _category = null;
            foreach (CommandCategory _commandCategory in _commandCategories)
            {
                if (_commandCategory.InternalName == "fwxcontextmenucategory")
                {
                    _category = _commandCategory;
                }
            }
            return _category;

        }


        #region Functions for CADSM Class
        public void InitializeCADSMClass()
        {
            try
            {
                // A new solver object is made on every call. The assembly is created, parts are
                // added before joints, the Inventor constraints are suppressed, and then the
                // simulation parameters are set.
                aCADSMClass = null;
                aCADSMClass = new INMotion2009Class();

                InitializeCADSMAssembly();
                ConvertOccurrencesToCADSMParts();
                ConvertConstraintsToCADSMJoints();
                SuppressInventorConstraints();
                
                // Time range, output interval and tolerance come from the settings, while the
                // minimum step of 1e-9 and maximum step of 1 are fixed.
                CSMSimulation current_sim = (CSMSimulation)aAssembly.SimulationParameters();
                current_sim.Tstart = m_simulationSettingsClass.TimeStart;
                current_sim.Tend = m_simulationSettingsClass.TimeEnd;
                current_sim.Hout = m_simulationSettingsClass.FrameInterval;
                current_sim.Hmin = 0.000000001;
                current_sim.Hmax = 1;
                current_sim.ErrorTolerance = m_simulationSettingsClass.ErrorTolerance;
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "InitializeCADSMClass", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

		

        private void InitializeCADSMAssembly()
        {
            try
            {
                // The assembly takes the document's display name and the gravity array. Its origin
                // marker gets a 4x4 identity matrix, row by row, which places it at the assembly
                // origin with aligned axes.
                aAssembly = (CSMAssembly)aCADSMClass.AddAssembly();
                aAssembly.Name = m_assemblyDocument.DisplayName;
                aAssembly.Gravity = m_gravityArray;
                CSMMarker CADSMAssemblyMarker = (CSMMarker)aAssembly.AddMarker();
                CADSMAssemblyMarker.Name = "AssemblyOriginMarker";
                double[] mff = new double[] {1,0,0,0,
                                              0,1,0,0,
                                              0,0,1,0,
                                              0,0,0,1};

                CADSMAssemblyMarker.MFf = mff;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "InitializeCADSMAssembly", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            

        }
        private void ConvertOccurrencesToCADSMParts()
        {
            try
            {
                // One try surrounds the whole loop, so an exception from one occurrence stops the
                // rest from being converted and only shows a message.
                foreach (OccurrenceClass current_OccurrenceClass in m_occurrenceClassList)
                {
                    current_OccurrenceClass.ConvertOccurrenceToCADSMPart(aAssembly);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "ConvertOccurrences", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        private void ConvertConstraintsToCADSMJoints()
        {
            try
            {
                // Same single try as for occurrences, so one failing joint stops the remaining
                // joints.
                foreach (ConstraintClass current_constraintClass in m_constraintClassList)
                {
                    current_constraintClass.ConvertConstraintToCADSMJoint(aAssembly);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString() + "ConvertConstraints", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SuppressInventorConstraints()
        {
            try
            {
                // If an earlier round is still recorded, those constraints are restored and the
                // list is cleared, so the list holds only this round's suppressions.
                if (m_suppressedConstraintsList.Count > 0)
                {
                    DeSuppressInventorConstraints();
                    m_suppressedConstraintsList.Clear();
                }

                // Constraints the user already suppressed are skipped and not recorded, so they
                // stay suppressed after DeSuppressInventorConstraints. An exception ends the loop
                // silently, leaving the list with the constraints suppressed so far.
                foreach (ConstraintClass _constraintClass in m_constraintClassList)
                {
                    if (!_constraintClass.Constraint.Suppressed)
                    {
                        _constraintClass.Constraint.Suppressed = true;
                        m_suppressedConstraintsList.Add(_constraintClass.Constraint);
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        public void DeSuppressInventorConstraints()
        {
            try
            {
                // Reverses the list in place and unsuppresses the last-suppressed constraint
                // first. The list is not cleared here; SuppressInventorConstraints clears it after
                // calling this.
                if (m_suppressedConstraintsList.Count > 0)
                {
                    m_suppressedConstraintsList.Reverse();
                    foreach (AssemblyConstraint current_constraint in m_suppressedConstraintsList)
                    {
                        current_constraint.Suppressed = false;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Functions for Browser Attributes
        public void RefreshOccurrencesAndConstraintsNodes()
        {
            // RefreshConstraintsNodes counts only unsuppressed constraints, so it has to run after
            // DeSuppressInventorConstraints; otherwise every joint suppressed for simulation would
            // be treated as removed.
            m_occurrences = null;
            m_constraints = null;
            m_occurrences = m_assemblyDocument.ComponentDefinition.Occurrences;
            m_constraints = m_assemblyDocument.ComponentDefinition.Constraints;
            this.m_fileDirty = false;
                
            // Occurrences come first because removed occurrences unlink their joints and new
            // joints look up occurrence nodes by name.
            RefreshOccurrenceNodes();
            RefreshConstraintsNodes();
            // A changed model invalidates stored frames and input configurations, since
            // configurations map transforms to occurrences by list position; the index resets to
            // none.
            if (m_fileDirty)
            {
                ClearSimulationFrameClassList();
                m_inputAssemblyConfigurationsList.Clear();
                m_inputAssemblyConfigurationIndex = 0;
            }
            // Clears traces and leftover highlights, shows flagged markers again and activates the
            // pane if it is not already the default.
            RefreshMarkersFromAssemblyEnvironment();
            DeleteTraceObjects();
            if (!this.m_INMotionBrowserPane.Default)
            {
                m_INMotionBrowserPane.Activate();
            }
            ClearMarkerHighlightDataSetsAndClientGraphics();
        }
        private void RefreshOccurrenceNodes()
        {
            // Each live occurrence is matched to its OccurrenceClass by reference. A renamed
            // occurrence updates the stored name and its node label.
            foreach (ComponentOccurrence _currentOccurrence in m_occurrences)
            {
                bool _foundOccurrence = false;
                OccurrenceClass _occurrenceClass = this.m_occurrenceClassList.Find(delegate(OccurrenceClass _candidate) { return _currentOccurrence == _candidate.Occurrence; });
                if (_occurrenceClass != null)
                {
                    _foundOccurrence = true;

                    if (_currentOccurrence.Name != _occurrenceClass.OccurrenceName)
                    {
                        _occurrenceClass.OccurrenceName = _currentOccurrence.Name;
                        ((ClientBrowserNodeDefinition)_occurrenceClass.BrowserNode.BrowserNodeDefinition).SetLabel(_currentOccurrence.Name);
                    }
                }
                // New occurrences are built at level 0, so BuildEachOccurrenceNode puts them under
                // Grounded or Movable by their grounded state and marks the model as changed.
                if (!_foundOccurrence)
                {
                    if (_currentOccurrence.Grounded)
                    {
                        BuildEachOccurrenceNode(_currentOccurrence, m_BrowserNode_fixed, 0, null);
                    }
                    else
                    {
                        BuildEachOccurrenceNode(_currentOccurrence, m_BrowserNode_movable, 0, null);
                    }
                    m_fileDirty = true;
                }
            }
            // Removal is checked only when the list is longer than the collection. New occurrences
            // were appended above, so deleting one and adding one still leaves the list one
            // longer; for example, 3 occurrences with one swapped give 4 entries against 3.
            if (this.m_occurrenceClassList.Count > m_occurrences.Count)
            {
                List<int> _occurrenceClassIndexToRemove = new List<int>();
                int j = 0;
                foreach (OccurrenceClass _occurrenceClass in this.m_occurrenceClassList)
                {
                    // An OccurrenceClass counts as removed when no live occurrence is the same
                    // reference. Its joints lose their link to it, its nodes are deleted and its
                    // index is queued.
                    bool _occurrenceRemoved = true;
                    foreach (ComponentOccurrence _currentOccurrence in m_occurrences)
                    {
                        if (object.ReferenceEquals(_currentOccurrence, _occurrenceClass.Occurrence))
                        {
                            _occurrenceRemoved = false;
                        }

                    }
                    if (_occurrenceRemoved)
                    {
                        foreach (ConstraintClass _constraintClass in m_constraintClassList)
                        {
                            if (object.ReferenceEquals(_constraintClass.OccurrenceClass1, _occurrenceClass))
                            {
                                _constraintClass.OccurrenceClass1 = null;
                            }
                            else if (object.ReferenceEquals(_constraintClass.OccurrenceClass2, _occurrenceClass))
                            {
                                _constraintClass.OccurrenceClass2 = null;
                            }
                        }
                        if (_occurrenceClass.BrowserNode.BrowserNodes.Count > 0)
                        {
                            DeleteChildNodes(_occurrenceClass.BrowserNode.BrowserNodes);
                        }
                        ((ClientBrowserNodeDefinition)_occurrenceClass.BrowserNode.BrowserNodeDefinition).Delete();
                        _occurrenceClassIndexToRemove.Add(j);
                        m_fileDirty = true;

                    }
                    j++;
                }
                // Indices are removed from highest to lowest so earlier positions stay valid; for
                // example, queued 1 and 3 are removed as 3 then 1.
                _occurrenceClassIndexToRemove.Reverse();
                foreach (int i in _occurrenceClassIndexToRemove)
                {
                    this.m_occurrenceClassList.RemoveAt(i);
                }
            }
        }
        private void RefreshConstraintsNodes()
        {
            // j counts unsuppressed live constraints, which should equal the ConstraintClass count
            // when nothing is stale.
            int j = 0;
            foreach (AssemblyConstraint _currentConstraint in this.m_constraints)
            {
                bool _foundConstraint = false;
                foreach (ConstraintClass _constraintClass in this.m_constraintClassList)
                {
                    if (object.ReferenceEquals(_currentConstraint, _constraintClass.Constraint))
                    {
                        _foundConstraint = true;
                        // A rename relabels both joint nodes and both markers with the plain new
                        // name, and motion and property nodes with name:(identifier), the same
                        // form AddMotionBrowserNode uses.
                        if (_currentConstraint.Name != _constraintClass.ConstraintName)
                        {
                            _constraintClass.ConstraintName = _currentConstraint.Name;
                            ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode.BrowserNodeDefinition).SetLabel(_currentConstraint.Name);
                            ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode2.BrowserNodeDefinition).SetLabel(_currentConstraint.Name);
                            ((ClientBrowserNodeDefinition)_constraintClass.Entity1MarkerClass.BrowserNode.BrowserNodeDefinition).SetLabel(_currentConstraint.Name);
                            ((ClientBrowserNodeDefinition)_constraintClass.Entity2MarkerClass.BrowserNode.BrowserNodeDefinition).SetLabel(_currentConstraint.Name);
                            if (_constraintClass.RotationClass != null)
                            {
                                string rotationIdentifer = _constraintClass.RotationClass.GetNodeIdentifier();
                                string motionName = _currentConstraint.Name + ":(" + rotationIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.RotationClass.BrowserNode.BrowserNodeDefinition).SetLabel(motionName);
                            }
                            if (_constraintClass.TranslationClass != null)
                            {
                                string translationIdentifer = _constraintClass.TranslationClass.GetNodeIdentifier();
                                string motionName = _currentConstraint.Name + ":(" + translationIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.TranslationClass.BrowserNode.BrowserNodeDefinition).SetLabel(motionName);
                            }
                            if (_constraintClass.ForcePropertyClass != null)
                            {
                                string forceIdentifer = _constraintClass.ForcePropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + forceIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.ForcePropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }
                            if (_constraintClass.LinearSpringPropertyClass != null)
                            {
                                string linearSpringIdentifer = _constraintClass.LinearSpringPropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + linearSpringIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.LinearSpringPropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }
                            if (_constraintClass.LinearDamperPropertyClass != null)
                            {
                                string linearDamperIdentifer = _constraintClass.LinearDamperPropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + linearDamperIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.LinearDamperPropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }
                            if (_constraintClass.TorquePropertyClass != null)
                            {
                                string torqueIdentifer = _constraintClass.TorquePropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + torqueIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.TorquePropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }
                            if (_constraintClass.RotarySpringPropertyClass != null)
                            {
                                string rotarySpringIdentifer = _constraintClass.RotarySpringPropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + rotarySpringIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.RotarySpringPropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }
                            if (_constraintClass.RotaryDamperPropertyClass != null)
                            {
                                string rotaryDamperIdentifer = _constraintClass.RotaryDamperPropertyClass.GetNodeIdentifier();
                                string dynPropertyName = _currentConstraint.Name + ":(" + rotaryDamperIdentifer + ")";
                                ((ClientBrowserNodeDefinition)_constraintClass.RotaryDamperPropertyClass.BrowserNode.BrowserNodeDefinition).SetLabel(dynPropertyName);
                            }

                        }
                    }
                }
                // A live unsuppressed constraint without a ConstraintClass gets full joint nodes
                // with new ids.
                if (!_foundConstraint && !_currentConstraint.Suppressed)
                {
                    BuildEachConstraintNode(_currentConstraint);
                    m_fileDirty = true;
                }
                if (!_currentConstraint.Suppressed)
                {
                    j++;
                }
            }
            // More entries than j means some constraint was deleted or suppressed. For example, 5
            // entries with one now suppressed gives j = 4, and that entry is removed.
            if (this.m_constraintClassList.Count > j)
            {
                    List<int> _constraintClassIndexToRemove = new List<int>();
                    int k = 0;
                    foreach (ConstraintClass _constraintClass in this.m_constraintClassList)
                    {
                        // An entry is kept only while its constraint still exists and is
                        // unsuppressed.
                        bool _constraintRemoved = true;
                        foreach (AssemblyConstraint _currentConstraint in this.m_constraints)
                        {
                            if (object.ReferenceEquals(_currentConstraint, _constraintClass.Constraint))
                            {
                                if (!_currentConstraint.Suppressed)
                                {
                                    _constraintRemoved = false;
                                }
                            }

                        }
                        if (_constraintRemoved)
                        {
                            // Each side's joint and marker nodes are deleted inside their own try,
                            // so a failure on one side does not stop the other side or the motion
                            // and property nodes.
                            try
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode.BrowserNodeDefinition).Delete();
                                ((ClientBrowserNodeDefinition)_constraintClass.Entity1MarkerClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            catch { }
                            try
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.BrowserNode2.BrowserNodeDefinition).Delete();
                                ((ClientBrowserNodeDefinition)_constraintClass.Entity2MarkerClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            catch { }
                            if (_constraintClass.RotationClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.RotationClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.TranslationClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.TranslationClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.ForcePropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.ForcePropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.LinearSpringPropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.LinearSpringPropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.LinearDamperPropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.LinearDamperPropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.TorquePropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.TorquePropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.RotarySpringPropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.RotarySpringPropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }
                            if (_constraintClass.RotaryDamperPropertyClass != null)
                            {
                                ((ClientBrowserNodeDefinition)_constraintClass.RotaryDamperPropertyClass.BrowserNode.BrowserNodeDefinition).Delete();
                            }


                            _constraintClassIndexToRemove.Add(k);
                            m_fileDirty = true;
                        }
                        k++;
                    }
                    // Indices are removed from highest to lowest, as for occurrences.
                    _constraintClassIndexToRemove.Reverse();
                    foreach (int i in _constraintClassIndexToRemove)
                    {
                        this.m_constraintClassList.RemoveAt(i);
                    }
            }


        }
        private void m_INMotionBrowserPane_OnActivate()
        {
        }
        private void BrowserPanesEvents_OnBrowserNodeLabelEdit(object BrowserNodeDefinition, string NewLabel, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // In the IN-Motion pane every label edit is cancelled before it happens, because
            // labels are derived from constraint and occurrence names and are rewritten on
            // refresh.
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
            if (m_assemblyDocument.BrowserPanes.ActivePane.Name == "IN-Motion")
            {
                if (BeforeOrAfter == EventTimingEnum.kBefore)
                {
                    HandlingCode = HandlingCodeEnum.kEventCanceled;
                    MessageBox.Show("Label Cannot be Edited", "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }


        }
        private void BrowserPanesEvents_OnBrowserNodeGetDisplayObjects(object BrowserNodeDefinition, out ObjectCollection Objects, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Reports handled in every case and always returns a collection, which stays empty
            // unless the IN-Motion pane is active, hovering is enabled and the node has stored
            // keys.
            HandlingCode = HandlingCodeEnum.kEventHandled;
            ObjectCollection targets = m_inventorApplication.TransientObjects.CreateObjectCollection(null);
            if (m_assemblyDocument.BrowserPanes.ActivePane.Name == "IN-Motion" && m_highlightMarkerOnHover)
            {
                // Clears the previous highlight and stops the timer so that only the hovered
                // node's markers are shown.
                ClearMarkerHighlightDataSetsAndClientGraphics();
                m_highlightMarkerTimer.Stop();
                ConstraintClass _constraintClass = null;
                ClientBrowserNodeDefinition _clientNodeDefinition = (ClientBrowserNodeDefinition)BrowserNodeDefinition;
                BrowserNodeDefinition _browserNodeDefinition = (BrowserNodeDefinition)BrowserNodeDefinition;

                // Joint tooltips resolve the joint, motion and property tooltips resolve the
                // owning joint, and markers are drawn directly; occurrence tooltips do nothing
                // here.
                switch (_browserNodeDefinition.ToolTipText)
                {
                    case "Revolute":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Cylindrical":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Planar":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Spherical":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "PointInLine":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "PointInPlane":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "LineInPlane":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Angle":
                        _constraintClass = GetConstraintClassFromNodeDefinition(_browserNodeDefinition);
                        break;
                    case "movableOccurrence":
                        break;
                    case "fixedOccurrence":
                        break;
                    case "Marker":
                        HighlightSelectedMarkerNode(_browserNodeDefinition);
                        break;
                    case "Rotation":
                        _constraintClass = GetConstraintClassFromRotationNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Translation":
                        _constraintClass = GetConstraintClassFromTranslationNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Force":
                        _constraintClass = GetConstraintClassFromForceNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Torque":
                        _constraintClass = GetConstraintClassFromTorqueNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Linear Spring":
                        _constraintClass = GetConstraintClassFromLinearSpringNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Linear Damper":
                        _constraintClass = GetConstraintClassFromLinearDamperNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Rotary Spring":
                        _constraintClass = GetConstraintClassFromRotarySpringNodeDefinition(_browserNodeDefinition);
                        break;
                    case "Rotary Damper":
                        _constraintClass = GetConstraintClassFromRotaryDamperNodeDefinition(_browserNodeDefinition);
                        break;
                    default:
                        break;
                }
                // With a joint found, both markers are drawn and the lookup switches to the
                // joint's first node, whose Highlight attributes hold the constraint's key.
                if (_constraintClass != null)
                {
                    HighlightSelectedMotionOrDynamicPropertyNode(_constraintClass);
                    _clientNodeDefinition = (ClientBrowserNodeDefinition)_constraintClass.BrowserNode.BrowserNodeDefinition;
                }

                // The stored key and context are bound back to a live object. A constraint yields
                // its two entities as the display objects; anything else, such as an occurrence,
                // fails the cast and is added itself.
                if (_clientNodeDefinition.AttributeSets.get_NameIsUsed("Highlight"))
                {
                    AttributeSet attribSet = _clientNodeDefinition.AttributeSets.get_Item("Highlight");
                    Inventor.Attribute refKeyAttrib = attribSet["RefKey"];
                    Inventor.Attribute contextDataAttrib = attribSet["ContextData"];
                    byte[] _referenceKey = (byte[])refKeyAttrib.Value;
                    byte[] _contextResults = (byte[])contextDataAttrib.Value;
                    object _object = GetObjectFromReferenceKey(ref _referenceKey, ref _contextResults);
                    try
                    {
                        AssemblyConstraint _constraint = (AssemblyConstraint)_object;
                        targets.Add(_constraint.EntityOne);
                        targets.Add(_constraint.EntityTwo);
                    }
                    catch
                    {
                        targets.Add(_object);
                    }

                }
                // The timer restarts so the drawn markers disappear after the configured duration.
                m_highlightMarkerTimer.Start();
                m_inventorApplication.ActiveView.Update();
            }
            Objects = targets;
        }


        public void UpdateMarkerHighlightTimer()
        {
            // Converts seconds to milliseconds and drops the fraction; for example, 2.5 becomes
            // 2500. A duration below 0.001 gives 0, which the Windows Forms timer refuses with an
            // exception.
            m_highlightMarkerTimer.Interval = (int)(m_highlightMarkerOnHoverDuration * 1000.0);
        }
        public void RestoreAssemblyModelBrowserPane()
        {
            // Acts only while the IN-Motion pane is active: it hides markers, clears traces and
            // deactivates the pane so that the model pane is shown.
            if (m_browserPanes.ActivePane.Name == "IN-Motion")
            {
                HideMarkersInAssemblyEnvironment();
                DeleteTraceObjects();
                m_INMotionBrowserPane.Deactivate();
            }
        }
        #region Functions for SimulationFrameClassList

        public void ClearSimulationFrameClassList()
        {
            // Replaces the list instead of clearing it, so any holder of the old list reference
            // keeps its frames.
            m_simulationFrameClassList = new List<SimulationFrameClass>();
        }

        #endregion

        #region Functions for Occurrence Traces

        public void DeleteTraceObjects()
        {
                // Only markers on movable occurrences that have a trace object are cleared;
                // session-owned markers are not visited.
                foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
                {

                    if (!_occurrenceClass.Grounded)
                    {
                        foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                        {
                            if (_markerClass.TraceObjectClass != null)
                            {
                                _markerClass.TraceObjectClass.ClearCoordinateSet();
                            }
                        }
                    }
                
                }
                m_inventorApplication.ActiveView.Update();
            }
        #endregion

        #region Functions for Markers Class
        public MarkerClass AddMarkerClass(BrowserNode _browserNode, Matrix _transformationf, bool _isDefaultMarker)
        {
            // The index is one past the last marker's index. The occurrence argument is null,
            // making this a session-owned marker shown with the INMotionMarkers graphics.
            int currentIndex = GetLastIndexOfMarkerClassList();

            MarkerClass _currentMarkerClass = new MarkerClass(currentIndex, null, _browserNode, _isDefaultMarker, true, InventorButton.InventorApplication, _transformationf);
            m_markerClassList.Add(_currentMarkerClass);
            return _currentMarkerClass;
        }
        public void ShowMarker(MarkerClass _markerClass)
        {
            // Session markers are drawn into the shared INMotionMarkers data and client graphics.
            _markerClass.ShowMarker(m_graphicsDataSetsOccurrenceNilMarkers, m_clientGraphicsOccurrenceNilMarkers);
            m_inventorApplication.ActiveView.Update();
        }
        public void HideMarker(MarkerClass _markerClass)
        {
            _markerClass.ClearCoordinateSets();
            m_inventorApplication.ActiveView.Update();
        }

        public int GetLastIndexOfMarkerClassList()
        {

            // Uses the last element's index, not the largest one; for example, indices 0, 1 and 4
            // give 5, and an empty list gives 0.
            int count = m_markerClassList.Count;
            int currentIndex;
            if (count > 0)
            {
                currentIndex = m_markerClassList[count - 1].Index + 1;
            }
            else
            {
                currentIndex = 0;
            }
            return currentIndex;
        }

        private void DeleteGraphicsDataAndClientGraphics(AssemblyDocument _assemblyDocument)
        {
            // Both lookups happen before either delete, so if either one is missing the exception
            // is swallowed and neither is deleted.
            try
            {
                GraphicsDataSets _graphicsDataSets = _assemblyDocument.GraphicsDataSetsCollection[m_graphicsIdentifier];
                ClientGraphics _clientGraphics = _assemblyDocument.ComponentDefinition.ClientGraphicsCollection[m_graphicsIdentifier];
                _graphicsDataSets.Delete();
                _clientGraphics.Delete();
            }
            catch
            {
            }
        }
        #endregion
        #region Save Read INMotion attributes
        public void SaveINMotionData()
        {
            // Stale constraint attribute sets are deleted before the current motions and
            // properties are saved.
            SaveGravityAttribute();
            SaveSimSettingsAttribute();
            SaveMarkerSettingsAttribute();
            DeleteConstraintsAttributeOfPreviousSession();
            SaveConstraintsAttribute();
        }

        private void SaveGravityAttribute()
        {
                try
                {
                    // Updates the three gravity values in place when the set exists, and otherwise
                    // creates the set with three double attributes.
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionGravityAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionGravityAttributeSet"];
                        _currentINMotionAttributeSet["GravityXAttribute"].Value = m_gravityArray[0];
                        _currentINMotionAttributeSet["GravityYAttribute"].Value = m_gravityArray[1];
                        _currentINMotionAttributeSet["GravityZAttribute"].Value = m_gravityArray[2];
                    }
                    else
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets.Add("INMotionGravityAttributeSet");
                        _currentINMotionAttributeSet.Add("GravityXAttribute", ValueTypeEnum.kDoubleType, m_gravityArray[0]);
                        _currentINMotionAttributeSet.Add("GravityYAttribute", ValueTypeEnum.kDoubleType, m_gravityArray[1]);
                        _currentINMotionAttributeSet.Add("GravityZAttribute", ValueTypeEnum.kDoubleType, m_gravityArray[2]);

                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void ReadGravityAttribute()
        {
                try
                {
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionGravityAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionGravityAttributeSet"];
                        // Casts each stored value to double. When the set is missing, the array
                        // keeps its current values, which are zero for a new session.
                        m_gravityArray[0] = (double)_currentINMotionAttributeSet["GravityXAttribute"].Value;
                        m_gravityArray[1] = (double)_currentINMotionAttributeSet["GravityYAttribute"].Value;
                        m_gravityArray[2] = (double)_currentINMotionAttributeSet["GravityZAttribute"].Value;

                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void SaveSimSettingsAttribute()
        {
                try
                {
                    
                    // Writes the four simulation settings, updating an existing set or creating it
                    // with double attributes.
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionSimSettingsAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionSimSettingsAttributeSet"];
                        _currentINMotionAttributeSet["TimeStartAttribute"].Value = m_simulationSettingsClass.TimeStart;
                        _currentINMotionAttributeSet["TimeEndAttribute"].Value = m_simulationSettingsClass.TimeEnd;
                        _currentINMotionAttributeSet["FrameIntervalAttribute"].Value = m_simulationSettingsClass.FrameInterval;
                        _currentINMotionAttributeSet["ErrorToleranceAttribute"].Value = m_simulationSettingsClass.ErrorTolerance;
                    }
                    else
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets.Add("INMotionSimSettingsAttributeSet");
                        _currentINMotionAttributeSet.Add("TimeStartAttribute", ValueTypeEnum.kDoubleType, m_simulationSettingsClass.TimeStart);
                        _currentINMotionAttributeSet.Add("TimeEndAttribute", ValueTypeEnum.kDoubleType, m_simulationSettingsClass.TimeEnd);
                        _currentINMotionAttributeSet.Add("FrameIntervalAttribute", ValueTypeEnum.kDoubleType, m_simulationSettingsClass.FrameInterval);
                        _currentINMotionAttributeSet.Add("ErrorToleranceAttribute", ValueTypeEnum.kDoubleType, m_simulationSettingsClass.ErrorTolerance);

                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void ReadSimSettingsAttribute()
        {
                try
                {
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionSimSettingsAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionSimSettingsAttributeSet"];
                        // Reads the four settings back into the settings object; a missing set
                        // leaves its defaults.
                        m_simulationSettingsClass.TimeStart = (double)_currentINMotionAttributeSet["TimeStartAttribute"].Value;
                        m_simulationSettingsClass.TimeEnd = (double)_currentINMotionAttributeSet["TimeEndAttribute"].Value;
                        m_simulationSettingsClass.FrameInterval = (double)_currentINMotionAttributeSet["FrameIntervalAttribute"].Value;
                        m_simulationSettingsClass.ErrorTolerance = (double)_currentINMotionAttributeSet["ErrorToleranceAttribute"].Value;
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void SaveMarkerSettingsAttribute()
        {
                try
                {
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionMarkerSettingsAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionMarkerSettingsAttributeSet"];

                        // The switch is stored as 1.0 or 0.0. When an existing set is updated with
                        // hovering off, the stored duration is left as it was.
                        if (m_highlightMarkerOnHover)
                        {
                            _currentINMotionAttributeSet["HighlightMarkerOnHoverAttribute"].Value = 1.0;
                            _currentINMotionAttributeSet["HighlightDurationAttribute"].Value = m_highlightMarkerOnHoverDuration;
                        }
                        else
                        {
                            _currentINMotionAttributeSet["HighlightMarkerOnHoverAttribute"].Value = 0.0;
                            
                        }
                        
                    }
                    else
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets.Add("INMotionMarkerSettingsAttributeSet");
                        if (m_highlightMarkerOnHover)
                        {
                            _currentINMotionAttributeSet.Add("HighlightMarkerOnHoverAttribute", ValueTypeEnum.kDoubleType, 1.0);
                            
                        }
                        else
                        {
                            _currentINMotionAttributeSet.Add("HighlightMarkerOnHoverAttribute", ValueTypeEnum.kDoubleType, 0.0);
                           
                        }
                        _currentINMotionAttributeSet.Add("HighlightDurationAttribute", ValueTypeEnum.kDoubleType, m_highlightMarkerOnHoverDuration);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void ReadMarkerSettingsAttribute()
        {
                try
                {
                    AttributeSets _assemblyAttributeSets = ((ComponentDefinition)m_assemblyDocument.ComponentDefinition).AttributeSets;
                    AttributeSet _currentINMotionAttributeSet = null;

                    if (_assemblyAttributeSets.get_NameIsUsed("INMotionMarkerSettingsAttributeSet"))
                    {
                        _currentINMotionAttributeSet = _assemblyAttributeSets["INMotionMarkerSettingsAttributeSet"];

                        // Any nonzero stored value turns hovering on, and the duration is always
                        // read.
                        double _isHighlight =(double)_currentINMotionAttributeSet["HighlightMarkerOnHoverAttribute"].Value;
                        if (_isHighlight == 0.0)
                        {
                            m_highlightMarkerOnHover = false;
                        }
                        else
                        {
                            m_highlightMarkerOnHover = true;
                        }
                        m_highlightMarkerOnHoverDuration = (double)_currentINMotionAttributeSet["HighlightDurationAttribute"].Value;

                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

        private void SaveConstraintsAttribute()
        {
                // Writes one attribute set on the constraint for each motion or property it has,
                // each under its own set name.
                foreach (ConstraintClass _currentConstraintClass in m_constraintClassList)
                {
                    AttributeSets _constraintClassAttributeSets = _currentConstraintClass.Constraint.AttributeSets;

                    if (_currentConstraintClass.RotationClass != null)
                    {
                        SaveMotionClassAttributes(_currentConstraintClass, _currentConstraintClass.RotationClass, "INMotionRotationAttributeSet");
                    }

                    if (_currentConstraintClass.TranslationClass != null)
                    {
                        SaveMotionClassAttributes(_currentConstraintClass, _currentConstraintClass.TranslationClass, "INMotionTranslationAttributeSet");
                    }

                    if (_currentConstraintClass.ForcePropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.ForcePropertyClass, "INMotionForcePropertyAttributeSet");
                    }

                    if (_currentConstraintClass.LinearSpringPropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.LinearSpringPropertyClass, "INMotionLinearSpringPropertyAttributeSet");
                    }

                    if (_currentConstraintClass.LinearDamperPropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.LinearDamperPropertyClass, "INMotionLinearDamperPropertyAttributeSet");
                    }

                    if (_currentConstraintClass.TorquePropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.TorquePropertyClass, "INMotionTorquePropertyAttributeSet");
                    }

                    if (_currentConstraintClass.RotarySpringPropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.RotarySpringPropertyClass, "INMotionRotarySpringPropertyAttributeSet");
                    }

                    if (_currentConstraintClass.RotaryDamperPropertyClass != null)
                    {
                        SaveDynPropertyClassAttributes(_currentConstraintClass, _currentConstraintClass.RotaryDamperPropertyClass, "INMotionRotaryDamperPropertyAttributeSet");
                    }

                }
            }

        private void DeleteConstraintsAttributeOfPreviousSession()
        {
            try
            {
                AttributeSets _constraintClassAttributeSets = null;
                AttributeSet _currentAttributeSet = null;
                foreach (ConstraintClass _currentConstraintClass in m_constraintClassList)
                {
                    _constraintClassAttributeSets = _currentConstraintClass.Constraint.AttributeSets;
                    
                    // Rotation and translation sets are deleted only when that motion no longer
                    // exists, since saving overwrites them otherwise. All six property sets are
                    // always deleted, so SaveConstraintsAttribute recreates them from the current
                    // objects.
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotationAttributeSet") && _currentConstraintClass.RotationClass == null)
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotationAttributeSet"];
                        _currentAttributeSet.Delete();
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionTranslationAttributeSet") && _currentConstraintClass.TranslationClass == null)
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionTranslationAttributeSet"];
                        _currentAttributeSet.Delete();
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionForcePropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionForcePropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionLinearSpringPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionLinearSpringPropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionLinearDamperPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionLinearDamperPropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionTorquePropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionTorquePropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotarySpringPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotarySpringPropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotaryDamperPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotaryDamperPropertyAttributeSet"];
                        _currentAttributeSet.Delete();

                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        private void ReadConstraintsAttribute()
        {
            try
            {
                AttributeSets _constraintClassAttributeSets = null;
                AttributeSet _currentAttributeSet = null;
                foreach (ConstraintClass _currentConstraintClass in m_constraintClassList)
                {
                    _constraintClassAttributeSets = _currentConstraintClass.Constraint.AttributeSets;
                    // Each stored set recreates its motion or property object, adds its browser
                    // node and reads its values. This relies on BuildConstraintNodes having
                    // already filled m_constraintClassList.
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotationAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotationAttributeSet"];
                        _currentConstraintClass.RotationClass = new RotationClass(_currentConstraintClass);
                        ReadMotionClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.RotationClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionTranslationAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionTranslationAttributeSet"];
                        _currentConstraintClass.TranslationClass = new TranslationClass(_currentConstraintClass);
                        ReadMotionClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.TranslationClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionForcePropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionForcePropertyAttributeSet"];
                        _currentConstraintClass.ForcePropertyClass = new ForcePropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.ForcePropertyClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionLinearSpringPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionLinearSpringPropertyAttributeSet"];
                        _currentConstraintClass.LinearSpringPropertyClass = new LinearSpringPropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.LinearSpringPropertyClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionLinearDamperPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionLinearDamperPropertyAttributeSet"];
                        _currentConstraintClass.LinearDamperPropertyClass = new LinearDamperPropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.LinearDamperPropertyClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionTorquePropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionTorquePropertyAttributeSet"];
                        _currentConstraintClass.TorquePropertyClass = new TorquePropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.TorquePropertyClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotarySpringPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotarySpringPropertyAttributeSet"];
                        _currentConstraintClass.RotarySpringPropertyClass = new RotarySpringPropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.RotarySpringPropertyClass);
                    }
                    if (_constraintClassAttributeSets.get_NameIsUsed("INMotionRotaryDamperPropertyAttributeSet"))
                    {
                        _currentAttributeSet = _constraintClassAttributeSets["INMotionRotaryDamperPropertyAttributeSet"];
                        _currentConstraintClass.RotaryDamperPropertyClass = new RotaryDamperPropertyClass(_currentConstraintClass);
                        ReadDynPropertyClassAttribute(_currentConstraintClass, _currentAttributeSet, _currentConstraintClass.RotaryDamperPropertyClass);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        private void ReadDynPropertyClassAttribute(ConstraintClass _constraintClass, AttributeSet _attributeSet,DynamicPropertyClass _dynPropertyClass)
        {
            try
            {
                // The node is added before the values are read, so if reading fails the node
                // remains with the object's default values.
                AddDynamicPropertyBrowserNode(_constraintClass, _dynPropertyClass);
                _dynPropertyClass.Value = (double)_attributeSet["ValueAttribute"].Value;
                _dynPropertyClass.ValueUnitIndex = (int)_attributeSet["ValueUnitAttribute"].Value;

                // Springs also carry SpringOffsetAttribute, read as free length for linear springs
                // and as initial angle for rotary springs.
                if (_dynPropertyClass is LinearSpringPropertyClass)
                {
                    ((LinearSpringPropertyClass)_dynPropertyClass).FreeLength = (double)_attributeSet["SpringOffsetAttribute"].Value;
                }
                else if (_dynPropertyClass is RotarySpringPropertyClass)
                {
                    ((RotarySpringPropertyClass)_dynPropertyClass).InitialAngle = (double)_attributeSet["SpringOffsetAttribute"].Value;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        private void ReadMotionClassAttribute(ConstraintClass _constraintClass, AttributeSet _attributeSet,MotionClass _motionClass)
        {
            try
            {
                AddMotionBrowserNode(_constraintClass, _motionClass);
                // The oscillation flag is stored as an integer, where 1 means true and any other
                // value means false.
                int _value = (int)_attributeSet["IsOscillationAttribute"].Value;
                bool _isOsc = false;
                if (_value == 1)
                {
                    _isOsc = true;
                }
                _motionClass.ConstantValue = (double)_attributeSet["ValueAttribute"].Value;
                _motionClass.ConstantValueIndex = (int)_attributeSet["ValueUnitAttribute"].Value;
                _motionClass.OscillationBool =  _isOsc;
                _motionClass.Frequency = (double)_attributeSet["FrequencyAttribute"].Value;
                _motionClass.Amplitude = (double)_attributeSet["AmplitudeAttribute"].Value;
                _motionClass.AmplitudeUnitIndex = (int)_attributeSet["AmplitudeUnitAttribute"].Value;
                _motionClass.Offset = (double)_attributeSet["OffsetAttribute"].Value;
                _motionClass.OffsetUnitIndex = (int)_attributeSet["OffsetUnitAttribute"].Value;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        private void SaveDynPropertyClassAttributes(ConstraintClass _constraintClass, DynamicPropertyClass _dynPropertyClass, string _attributeSetName)
        {
            // Updates the set when it exists and otherwise creates it; the unit index is stored as
            // an integer and spring types add their offset.
            AttributeSets _constraintClassAttributeSets = _constraintClass.Constraint.AttributeSets;
            AttributeSet _dynPropertyAttributeSet = null;
            if (_constraintClassAttributeSets.get_NameIsUsed(_attributeSetName))
            {
                _dynPropertyAttributeSet = _constraintClassAttributeSets[_attributeSetName];
                _dynPropertyAttributeSet["ValueAttribute"].Value = _dynPropertyClass.Value;
                _dynPropertyAttributeSet["ValueUnitAttribute"].Value = _dynPropertyClass.ValueUnitIndex;
                if (_dynPropertyClass is LinearSpringPropertyClass)
                {
                    _dynPropertyAttributeSet["SpringOffsetAttribute"].Value = ((LinearSpringPropertyClass)_dynPropertyClass).FreeLength;
                }
                else if (_dynPropertyClass is RotarySpringPropertyClass)
                {
                    _dynPropertyAttributeSet["SpringOffsetAttribute"].Value = ((RotarySpringPropertyClass)_dynPropertyClass).InitialAngle;
                }
            }
            else
            {
                _dynPropertyAttributeSet = _constraintClassAttributeSets.Add(_attributeSetName);
                _dynPropertyAttributeSet.Add("ValueAttribute", ValueTypeEnum.kDoubleType, _dynPropertyClass.Value);
                _dynPropertyAttributeSet.Add("ValueUnitAttribute", ValueTypeEnum.kIntegerType, _dynPropertyClass.ValueUnitIndex);
                if (_dynPropertyClass is LinearSpringPropertyClass)
                {
                    _dynPropertyAttributeSet.Add("SpringOffsetAttribute", ValueTypeEnum.kDoubleType, ((LinearSpringPropertyClass)_dynPropertyClass).FreeLength);
                }
                else if (_dynPropertyClass is RotarySpringPropertyClass)
                {
                    _dynPropertyAttributeSet.Add("SpringOffsetAttribute", ValueTypeEnum.kDoubleType, ((RotarySpringPropertyClass)_dynPropertyClass).InitialAngle);
                }
            }
        }
        private void SaveMotionClassAttributes(ConstraintClass _constraintClass, MotionClass _motionClass, string _attributeSetName)
        {
            AttributeSets _constraintClassAttributeSets = _constraintClass.Constraint.AttributeSets;
            AttributeSet _motionClassAttributeSet = null;
            // Converts the oscillation flag to 0 or 1 so that it can be stored as an integer
            // attribute.
            int _isOsc = 0;
            if (_motionClass.OscillationBool == true)
            {
                _isOsc = 1;
            }
            if (_constraintClassAttributeSets.get_NameIsUsed(_attributeSetName))
            {
                _motionClassAttributeSet = _constraintClassAttributeSets[_attributeSetName];
                _motionClassAttributeSet["ValueAttribute"].Value = _motionClass.ConstantValue;
                _motionClassAttributeSet["ValueUnitAttribute"].Value = _motionClass.ConstantValueIndex;
                _motionClassAttributeSet["IsOscillationAttribute"].Value = _isOsc;
                _motionClassAttributeSet["FrequencyAttribute"].Value = _motionClass.Frequency;
                _motionClassAttributeSet["AmplitudeAttribute"].Value = _motionClass.Amplitude;
                _motionClassAttributeSet["AmplitudeUnitAttribute"].Value = _motionClass.AmplitudeUnitIndex;
                _motionClassAttributeSet["OffsetAttribute"].Value = _motionClass.Offset;
                _motionClassAttributeSet["OffsetUnitAttribute"].Value = _motionClass.OffsetUnitIndex;
              
            }
            else
            {
                _motionClassAttributeSet = _constraintClassAttributeSets.Add(_attributeSetName);
                _motionClassAttributeSet.Add("ValueAttribute", ValueTypeEnum.kDoubleType, _motionClass.ConstantValue);
                _motionClassAttributeSet.Add("ValueUnitAttribute", ValueTypeEnum.kIntegerType, _motionClass.ConstantValueIndex);
                _motionClassAttributeSet.Add("IsOscillationAttribute", ValueTypeEnum.kIntegerType, _isOsc);
                _motionClassAttributeSet.Add("FrequencyAttribute", ValueTypeEnum.kDoubleType, _motionClass.Frequency);
                _motionClassAttributeSet.Add("AmplitudeAttribute", ValueTypeEnum.kDoubleType, _motionClass.Amplitude);
                _motionClassAttributeSet.Add("AmplitudeUnitAttribute", ValueTypeEnum.kIntegerType, _motionClass.AmplitudeUnitIndex);
                _motionClassAttributeSet.Add("OffsetAttribute", ValueTypeEnum.kDoubleType, _motionClass.Offset);
                _motionClassAttributeSet.Add("OffsetUnitAttribute", ValueTypeEnum.kIntegerType, _motionClass.OffsetUnitIndex);
            }
        }

        #endregion

        public void QuitCADSM()
        {
            // Any failure is ignored, including a call before InitializeCADSMClass, when the field
            // is still null.
            try
            {
                aCADSMClass.Quit();
                aCADSMClass = null;
            }
            catch
            {
                
            }
        
        }

        public void HighlightMarker(MarkerClass _markerClass, double _length, int _thickness)
        {

            // The new coordinate set ids start after the existing data items, so each call adds
            // three unused ids; an empty set gives 1, 2 and 3, and the next call gives 4, 5 and 6.
            int count = m_graphicsDataSetsMarkerHighlight.Count;

            GraphicsCoordinateSet x_Line = m_graphicsDataSetsMarkerHighlight.CreateCoordinateSet(count + 1);
            GraphicsCoordinateSet y_Line = m_graphicsDataSetsMarkerHighlight.CreateCoordinateSet(count + 2);
            GraphicsCoordinateSet z_Line = m_graphicsDataSetsMarkerHighlight.CreateCoordinateSet(count + 3);

            GraphicsNode _graphicsNode = m_clientGraphicsMarkerHighlight.AddNode(1);

            LineStripGraphics x_graphicsLine = _graphicsNode.AddLineStripGraphics();
            LineStripGraphics y_graphicsLine = _graphicsNode.AddLineStripGraphics();
            LineStripGraphics z_graphicsLine = _graphicsNode.AddLineStripGraphics();

            // The x, y and z axes are drawn red, green and blue. Burn-through keeps the lines
            // visible through the model.
            x_graphicsLine.ColorSet = m_colorSetX;
            y_graphicsLine.ColorSet = m_colorSetY;
            z_graphicsLine.ColorSet = m_colorSetZ;

            x_graphicsLine.BurnThrough = true;
            y_graphicsLine.BurnThrough = true;
            z_graphicsLine.BurnThrough = true;

            x_graphicsLine.LineWeight = _thickness;
            y_graphicsLine.LineWeight = _thickness;
            z_graphicsLine.LineWeight = _thickness;

            Point markerOrigin;

            Vector xVector;
            Vector yVector;
            Vector zVector;

            // The marker's matrix is copied so that TransformBy does not change the stored marker.
            // Markers on an occurrence are carried into assembly space by the occurrence
            // transform, while session markers are used as they are.
            Matrix transformationMatrixf = CopyTransformation(_markerClass.TransformationMatrixf);
            if (!_markerClass.IsOccurrenceNil)
            {
                Matrix occurrenceTransformation = _markerClass.Occurrence.Transformation;

                transformationMatrixf.TransformBy(occurrenceTransformation);

            }
            // Each axis is normalised and then scaled, so every line has the given length. For
            // example, an origin at (1,0,0) with length 2.0 puts the x end at (3,0,0).
            transformationMatrixf.GetCoordinateSystem(out markerOrigin, out xVector, out yVector, out zVector);
            xVector.Normalize();
            yVector.Normalize();
            zVector.Normalize();
            xVector.ScaleBy(_length);
            yVector.ScaleBy(_length);
            zVector.ScaleBy(_length);

            // Each holder starts at the origin, then the scaled axis is added and the sum becomes
            // the line's end point.
            Vector xVectorHolder = m_OTG.CreateVector(markerOrigin.X, markerOrigin.Y, markerOrigin.Z);
            Vector yVectorHolder = m_OTG.CreateVector(markerOrigin.X, markerOrigin.Y, markerOrigin.Z);
            Vector zVectorHolder = m_OTG.CreateVector(markerOrigin.X, markerOrigin.Y, markerOrigin.Z);

            xVectorHolder.AddVector(xVector);
            yVectorHolder.AddVector(yVector);
            zVectorHolder.AddVector(zVector);

            Point x_Endp = m_OTG.CreatePoint(xVectorHolder.X, xVectorHolder.Y, xVectorHolder.Z);
            Point y_Endp = m_OTG.CreatePoint(yVectorHolder.X, yVectorHolder.Y, yVectorHolder.Z);
            Point z_Endp = m_OTG.CreatePoint(zVectorHolder.X, zVectorHolder.Y, zVectorHolder.Z);

            x_Line.Add(1, markerOrigin);
            x_Line.Add(2, x_Endp);


            x_graphicsLine.CoordinateSet = x_Line;

            y_Line.Add(1, markerOrigin);
            y_Line.Add(2, y_Endp);


            y_graphicsLine.CoordinateSet = y_Line;

            z_Line.Add(1, markerOrigin);
            z_Line.Add(2, z_Endp);


            z_graphicsLine.CoordinateSet = z_Line;

            

        }

        private void m_highlightMarkerTimer_Tick(object sender, EventArgs e)
        {
            ClearMarkerHighlightDataSetsAndClientGraphics();
            m_highlightMarkerTimer.Stop();
        }

        private Matrix CopyTransformation(Matrix _input)
        {
            // Copies all sixteen cells one by one, using one-based row and column indices from 1
            // to 4, into a new matrix.
            Matrix _ouput = m_OTG.CreateMatrix();
            for (int i = 1; i < 5; i++)
            {
                for (int j = 1; j < 5; j++)
                {
                    double _cell = _input.get_Cell(i, j);
                    _ouput.set_Cell(i, j, _cell);
                }
            }
            return _ouput;
        }

        public void AddCurrentInputAssemblyConfiguration()
        {
            // The new snapshot's id is count + 1. It stores a copy of each occurrence transform
            // along with the occurrence's list position, and the index then points at this new
            // snapshot.
            int _currentCount = m_inputAssemblyConfigurationsList.Count;
            InputAssemblyConfigurationClass _inputAssemblyConfigurationClass = new InputAssemblyConfigurationClass(_currentCount + 1);
            int i = 0;
            foreach (OccurrenceClass _occurrenceClass in m_occurrenceClassList)
            {
                Matrix _transformation = CopyTransformation(_occurrenceClass.Occurrence.Transformation);
                InputOccurrenceConfigurationClass _inputOccurrenceClass = new InputOccurrenceConfigurationClass(i, _transformation);
                _inputAssemblyConfigurationClass.AddOccurrenceConfiguration(_inputOccurrenceClass);

                i++;
            }
            m_inputAssemblyConfigurationsList.Add(_inputAssemblyConfigurationClass);
            m_inputAssemblyConfigurationIndex = m_inputAssemblyConfigurationsList.Count;
            
            
            
                
            
        }
        public void DisplayInputAssemblyConfiguration()
        {
            // Reads the snapshot at index - 1, so an index of 0 fails. Stored transform i goes to
            // occurrence i, which is why the snapshots are discarded whenever a refresh changes
            // the occurrence list.
            InputAssemblyConfigurationClass inputAssemblyConfigurationClass = m_inputAssemblyConfigurationsList[m_inputAssemblyConfigurationIndex - 1];

            ComponentOccurrence _currentOccurrence;
            Matrix _transformation = m_OTG.CreateMatrix();
            for (int i = 0; i < m_occurrenceClassList.Count; i++)
            {
                OccurrenceClass _currentOccurrenceClass = m_occurrenceClassList[i];
                _currentOccurrence = _currentOccurrenceClass.Occurrence;
                _transformation = inputAssemblyConfigurationClass.OccurrenceConfigurationClassList[i].Transformation;
                // Moves each occurrence to the stored transform without solving constraints, then
                // the view is updated once.
                _currentOccurrence.SetTransformWithoutConstraints(_transformation);
            }
            m_inventorApplication.ActiveView.Update();
        }
    #endregion
    #endregion
    }
}
