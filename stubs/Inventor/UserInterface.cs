// Stand-in for Autodesk Inventor's application and user interface (Autodesk.Inventor.Interop, namespace Inventor):
// the application, environments and parallel environments, command bars, command categories and button
// definitions, browser panes, nodes and client node resources, and the events the add-in hooks, fired
// when the host does the thing. It renders nothing; HostWindow is its one plain window.
using System;
using System.Collections.Generic;

namespace Inventor
{
    // Bumped whenever something the host window shows has changed.
    internal static class Host
    {
        internal static int Version;
        internal static void Changed() { Version++; }
    }

    public interface ApplicationAddInServer
    {
        void Activate(ApplicationAddInSite AddInSiteObject, bool FirstTime);
        void Deactivate();
        void ExecuteCommand(int CommandID);
        object Automation { get; }
    }

    public class ApplicationAddInSite
    {
        public ApplicationAddInSite(Application Application) { this.Application = Application; }
        public Application Application { get; private set; }
    }

    public class View
    {
        /// <summary>
        /// Only bumps Host.Version, so the host window refills on its next timer tick. Inventor's
        /// View.Update redraws the graphics view.
        /// </summary>
        public void Update() { Host.Changed(); }
    }

    public class Application
    {
        private Document m_activeDocument;

        // The host: its window (whose handle is MainFrameHWND) is made at once, shown or not.
        public Application()
        {
            TransientGeometry = new TransientGeometry();
            TransientObjects = new TransientObjects();
            Documents = new Documents(this);
            CommandManager = new CommandManager();
            UserInterfaceManager = new UserInterfaceManager();
            ApplicationEvents = new ApplicationEvents();
            ActiveView = new View();
            HostWindow = new HostWindow(this);
        }
        public TransientGeometry TransientGeometry { get; private set; }
        public TransientObjects TransientObjects { get; private set; }
        public Documents Documents { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public UserInterfaceManager UserInterfaceManager { get; private set; }
        public ApplicationEvents ApplicationEvents { get; private set; }
        public View ActiveView { get; private set; }
        public Document ActiveDocument { get { return m_activeDocument; } }
        public int MainFrameHWND { get { return (int)HostWindow.Handle; } }
        // Stand-in only: the host's window.
        public HostWindow HostWindow { get; private set; }

        internal void ActivateDocument(Document doc)
        {
            if (m_activeDocument != null) LeaveEnvironment();
            UserInterfaceManager.SetActiveEnvironment(UserInterfaceManager.Environments[BaseEnvironment(doc)]);
            m_activeDocument = doc;
            ApplicationEvents.FireActivateDocument(doc, EventTimingEnum.kBefore);
            ApplicationEvents.FireActivateDocument(doc, EventTimingEnum.kAfter);
            Host.Changed();
        }

        internal void CloseDocument(Document doc)
        {
            if (doc == m_activeDocument) LeaveEnvironment();
            ApplicationEvents.FireCloseDocument(doc, EventTimingEnum.kBefore);
            ApplicationEvents.FireTerminateDocument(doc, EventTimingEnum.kBefore);
            Documents.Remove(doc);
            if (doc == m_activeDocument)
            {
                m_activeDocument = null;
                if (Documents.Count > 0) Documents[Documents.Count].Activate();
            }
            ApplicationEvents.FireCloseDocument(doc, EventTimingEnum.kAfter);
            ApplicationEvents.FireTerminateDocument(doc, EventTimingEnum.kAfter);
            Host.Changed();
        }

        // Back to the active document's own environment.
        private void LeaveEnvironment()
        {
            string baseName = BaseEnvironment(m_activeDocument);
            if (UserInterfaceManager.ActiveEnvironment.InternalName != baseName)
                UserInterfaceManager.ActiveEnvironment = UserInterfaceManager.Environments[baseName];
        }

        private static string BaseEnvironment(Document doc)
        {
            return doc.DocumentType == DocumentTypeEnum.kAssemblyDocumentObject ? "AMxAssemblyEnvironment" : "PMxPartEnvironment";
        }
    }

    #region Events

    public delegate void ApplicationEventsSink_OnActivateDocumentEventHandler(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnNewEditObjectEventHandler(object EditObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnTerminateDocumentEventHandler(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnCloseDocumentEventHandler(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnSaveDocumentEventHandler(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void UserInterfaceEventsSink_OnResetCommandBarsEventHandler(ObjectsEnumerator CommandBars, NameValueMap Context);
    public delegate void UserInterfaceEventsSink_OnResetEnvironmentsEventHandler(ObjectsEnumerator Environments, NameValueMap Context);
    public delegate void UserInterfaceEventsSink_OnEnvironmentChangeEventHandler(Environment Environment, EnvironmentStateEnum EnvironmentState, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void UserInputEventsSink_OnContextMenuEventHandler(SelectionDeviceEnum SelectionDevice, NameValueMap AdditionalInfo, CommandBar CommandBar);
    public delegate void UserInputEventsSink_OnDragEventHandler(DragStateEnum DragState, ShiftStateEnum ShiftKeys, Point ModelPosition, Point2d ViewPosition, View View, NameValueMap AdditionalInfo, out HandlingCodeEnum HandlingCode);
    public delegate void BrowserPanesSink_OnBrowserNodeLabelEditEventHandler(object BrowserNodeDefinition, string NewLabel, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void BrowserPanesSink_OnBrowserNodeGetDisplayObjectsEventHandler(object BrowserNodeDefinition, out ObjectCollection Objects, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void DocumentEventsSink_OnChangeSelectSetEventHandler(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ButtonDefinitionSink_OnExecuteEventHandler(NameValueMap Context);

    public class ApplicationEvents
    {
        /// <summary>
        /// OnNewEditObject is never raised in this stub, since no method here invokes it. Inventor
        /// raises it when the object being edited changes.
        /// </summary>
        public event ApplicationEventsSink_OnActivateDocumentEventHandler OnActivateDocument;
        public event ApplicationEventsSink_OnNewEditObjectEventHandler OnNewEditObject;
        public event ApplicationEventsSink_OnTerminateDocumentEventHandler OnTerminateDocument;
        public event ApplicationEventsSink_OnCloseDocumentEventHandler OnCloseDocument;
        public event ApplicationEventsSink_OnSaveDocumentEventHandler OnSaveDocument;

        internal void FireActivateDocument(_Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnActivateDocument != null) OnActivateDocument(doc, timing, new NameValueMap(), out h);
        }
        internal void FireSaveDocument(_Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnSaveDocument != null) OnSaveDocument(doc, timing, new NameValueMap(), out h);
        }
        internal void FireCloseDocument(_Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnCloseDocument != null) OnCloseDocument(doc, doc.FullFileName, timing, new NameValueMap(), out h);
        }
        internal void FireTerminateDocument(_Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnTerminateDocument != null) OnTerminateDocument(doc, doc.FullFileName, timing, new NameValueMap(), out h);
        }
    }

    public class UserInterfaceEvents
    {
        /// <summary>
        /// OnResetCommandBars and OnResetEnvironments are never raised in this stub. Inventor
        /// raises them when the user interface is reset.
        /// </summary>
        public event UserInterfaceEventsSink_OnResetCommandBarsEventHandler OnResetCommandBars;
        public event UserInterfaceEventsSink_OnResetEnvironmentsEventHandler OnResetEnvironments;
        public event UserInterfaceEventsSink_OnEnvironmentChangeEventHandler OnEnvironmentChange;

        internal void FireEnvironmentChange(Environment env, EnvironmentStateEnum state, EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnEnvironmentChange != null) OnEnvironmentChange(env, state, timing, new NameValueMap(), out h);
        }
    }

    public class UserInputEvents
    {
        public event UserInputEventsSink_OnContextMenuEventHandler OnContextMenu;
        /// <summary>
        /// OnDrag is never raised in this stub, since only FireContextMenu exists here. Inventor
        /// raises it while the user drags in a view.
        /// </summary>
        public event UserInputEventsSink_OnDragEventHandler OnDrag;

        internal void FireContextMenu(SelectionDeviceEnum device, CommandBar bar)
        {
            if (OnContextMenu != null) OnContextMenu(device, new NameValueMap(), bar);
        }
    }

    public class BrowserPanesEvents
    {
        public event BrowserPanesSink_OnBrowserNodeLabelEditEventHandler OnBrowserNodeLabelEdit;
        public event BrowserPanesSink_OnBrowserNodeGetDisplayObjectsEventHandler OnBrowserNodeGetDisplayObjects;

        internal HandlingCodeEnum FireLabelEdit(BrowserNodeDefinition def, string label, EventTimingEnum timing)
        {
            HandlingCodeEnum h = HandlingCodeEnum.kEventNotHandled;
            if (OnBrowserNodeLabelEdit != null) OnBrowserNodeLabelEdit(def, label, timing, new NameValueMap(), out h);
            return h;
        }
        internal ObjectCollection FireGetDisplayObjects(BrowserNodeDefinition def)
        {
            ObjectCollection objects = new ObjectCollection();
            HandlingCodeEnum h;
            if (OnBrowserNodeGetDisplayObjects != null) OnBrowserNodeGetDisplayObjects(def, out objects, new NameValueMap(), out h);
            return objects;
        }
    }

    public class DocumentEvents
    {
        public event DocumentEventsSink_OnChangeSelectSetEventHandler OnChangeSelectSet;

        internal void FireChangeSelectSet(EventTimingEnum timing)
        {
            HandlingCodeEnum h;
            if (OnChangeSelectSet != null) OnChangeSelectSet(timing, new NameValueMap(), out h);
        }
    }

    #endregion

    #region Environments and command bars

    public class UserInterfaceManager
    {
        private Environment m_activeEnvironment;

        internal UserInterfaceManager()
        {
            CommandBars = new CommandBars();
            Environments = new Environments();
            ParallelEnvironments = new EnvironmentList();
            UserInterfaceEvents = new UserInterfaceEvents();
            Environment assembly = Environments.Add("Assembly", "AMxAssemblyEnvironment");
            assembly.PanelBar.DefaultCommandBar = CommandBars.Add("Assembly Panel", "AMxAssemblyPanelCmdBar");
            Environment part = Environments.Add("Part", "PMxPartEnvironment");
            part.PanelBar.DefaultCommandBar = CommandBars.Add("Part Features", "PMxPartFeatureCmdBar");
            m_activeEnvironment = assembly;
        }
        public CommandBars CommandBars { get; private set; }
        public Environments Environments { get; private set; }
        public EnvironmentList ParallelEnvironments { get; private set; }
        public UserInterfaceEvents UserInterfaceEvents { get; private set; }

        // Switching: the old environment is suspended and the new one activated, before and after.
        public Environment ActiveEnvironment
        {
            get { return m_activeEnvironment; }
            set
            {
                Environment old = m_activeEnvironment;
                if (value == old) return;
                UserInterfaceEvents.FireEnvironmentChange(old, EnvironmentStateEnum.kSuspendEnvironmentState, EventTimingEnum.kBefore);
                UserInterfaceEvents.FireEnvironmentChange(value, EnvironmentStateEnum.kActivateEnvironmentState, EventTimingEnum.kBefore);
                m_activeEnvironment = value;
                UserInterfaceEvents.FireEnvironmentChange(old, EnvironmentStateEnum.kSuspendEnvironmentState, EventTimingEnum.kAfter);
                UserInterfaceEvents.FireEnvironmentChange(value, EnvironmentStateEnum.kActivateEnvironmentState, EventTimingEnum.kAfter);
                Host.Changed();
            }
        }
        internal void SetActiveEnvironment(Environment env) { m_activeEnvironment = env; }
    }

    public class Environment
    {
        internal Environment(string displayName, string internalName) { DisplayName = displayName; InternalName = internalName; PanelBar = new PanelBar(); }
        public string DisplayName { get; private set; }
        public string InternalName { get; private set; }
        public PanelBar PanelBar { get; private set; }
        public CommandBar DefaultMenuBar { get; set; }
        public CommandBar DefaultToolBar { get; set; }
    }

    public class PanelBar
    {
        internal PanelBar() { CommandBarList = new CommandBarList(); }
        public CommandBar DefaultCommandBar { get; set; }
        public CommandBarList CommandBarList { get; private set; }
    }

    public class CommandBarList : StandInList<CommandBar>
    {
        public void Add(CommandBar CommandBar) { Items.Add(CommandBar); }
    }

    public class Environments : StandInList<Environment>
    {
        public Environment this[string InternalName]
        {
            get
            {
                return Find(x => x.InternalName == InternalName, "No environment " + InternalName + ".");
            }
        }
        /// <summary>
        /// ClientId and both icons are ignored in this stub. Inventor keeps the icons for the
        /// environment's display.
        /// </summary>
        public Environment Add(string DisplayName, string InternalName, object ClientId = null, object StandardIcon = null, object LargeIcon = null)
        {
            if (Items.Exists(x => x.InternalName == InternalName)) throw new ArgumentException("The environment " + InternalName + " exists.");
            Environment e = new Environment(DisplayName, InternalName);
            Items.Add(e);
            return e;
        }
    }

    public class EnvironmentList : StandInList<Environment>
    {
        public void Add(Environment Environment) { Items.Add(Environment); Host.Changed(); }
        public void Remove(int Index) { Items.RemoveAt(Index - 1); Host.Changed(); }
    }

    public class CommandBars : StandInList<CommandBar>
    {
        public CommandBar this[string InternalName]
        {
            get
            {
                return Find(x => x.InternalName == InternalName, "No command bar " + InternalName + ".");
            }
        }
        /// <summary>
        /// BarType and ClientId are ignored in this stub, so every bar is built the same way
        /// whatever type is asked for. In Inventor, the type decides what kind of bar is made.
        /// </summary>
        public CommandBar Add(string DisplayName, string InternalName, CommandBarTypeEnum BarType = CommandBarTypeEnum.kRegularCommandBar, object ClientId = null)
        {
            if (Items.Exists(x => x.InternalName == InternalName)) throw new ArgumentException("The command bar " + InternalName + " exists.");
            CommandBar b = new CommandBar(DisplayName, InternalName);
            Items.Add(b);
            return b;
        }
    }

    public class CommandBar
    {
        internal CommandBar(string displayName, string internalName) { DisplayName = displayName; InternalName = internalName; Controls = new CommandBarControls(); }
        public string DisplayName { get; private set; }
        public string InternalName { get; private set; }
        public CommandBarControls Controls { get; private set; }
    }

    public class CommandBarControls : StandInList<CommandBarControl>
    {
        public CommandBarControl AddButton(ButtonDefinition ButtonDefinition, int Before = 0, bool UseLargeIcon = false)
        {
            if (ButtonDefinition == null) throw new ArgumentNullException("ButtonDefinition");
            CommandBarControl c = new CommandBarControl(this, ButtonDefinition);
            if (Before > 0) Items.Insert(Before - 1, c); else Items.Add(c);
            Host.Changed();
            return c;
        }
        internal void Remove(CommandBarControl c) { Items.Remove(c); }
    }

    public class CommandBarControl
    {
        private CommandBarControls m_parent;
        internal CommandBarControl(CommandBarControls parent, ButtonDefinition def) { m_parent = parent; ControlDefinition = def; }
        public ButtonDefinition ControlDefinition { get; private set; }
        public string DisplayName { get { return ControlDefinition.DisplayName; } }
        /// <summary>
        /// Removing a control does not call Host.Changed, so the host window keeps showing the
        /// button until something else bumps the version. In Inventor, the button leaves the bar at
        /// once.
        /// </summary>
        public void Delete() { m_parent.Remove(this); }
    }

    public class CommandManager
    {
        internal CommandManager()
        {
            CommandCategories = new CommandCategories();
            CommandCategories.Add("Context Menu", "fwxcontextmenucategory");
            ControlDefinitions = new ControlDefinitions();
            UserInputEvents = new UserInputEvents();
        }
        public CommandCategories CommandCategories { get; private set; }
        public ControlDefinitions ControlDefinitions { get; private set; }
        public UserInputEvents UserInputEvents { get; private set; }
    }

    public class CommandCategories : StandInList<CommandCategory>
    {
        public CommandCategory Add(string DisplayName, string InternalName, object ClientId = null)
        {
            CommandCategory c = new CommandCategory(DisplayName, InternalName);
            Items.Add(c);
            return c;
        }
    }

    public class CommandCategory : StandInList<ButtonDefinition>
    {
        internal CommandCategory(string displayName, string internalName) { DisplayName = displayName; InternalName = internalName; }
        public string DisplayName { get; private set; }
        public string InternalName { get; private set; }
        public void Add(ButtonDefinition ControlDefinition) { Items.Add(ControlDefinition); }
    }

    public class ControlDefinitions : StandInList<ButtonDefinition>
    {
        public ButtonDefinition this[string InternalName]
        {
            get
            {
                return Find(x => x.InternalName == InternalName, "No control definition " + InternalName + ".");
            }
        }
        /// <summary>
        /// Only DisplayName and InternalName are kept in this stub. Classification, ClientId,
        /// DescriptionText, ToolTipText, the icons and ButtonDisplay are dropped, and the
        /// definition made here has no DescriptionText or ToolTipText property, unlike Inventor's
        /// ButtonDefinition.
        /// </summary>
        public ButtonDefinition AddButtonDefinition(string DisplayName, string InternalName, CommandTypesEnum Classification, object ClientId = null,
            string DescriptionText = "", string ToolTipText = "", object StandardIcon = null, object LargeIcon = null,
            ButtonDisplayEnum ButtonDisplay = ButtonDisplayEnum.kDisplayTextInLearningMode)
        {
            if (Items.Exists(x => x.InternalName == InternalName)) throw new ArgumentException("The control definition " + InternalName + " exists.");
            ButtonDefinition d = new ButtonDefinition(DisplayName, InternalName);
            Items.Add(d);
            return d;
        }
    }

    public class ButtonDefinition
    {
        internal ButtonDefinition(string displayName, string internalName) { DisplayName = displayName; InternalName = internalName; Enabled = true; }
        public string DisplayName { get; private set; }
        public string InternalName { get; private set; }
        public bool Enabled { get; set; }
        public event ButtonDefinitionSink_OnExecuteEventHandler OnExecute;
        // The user clicks the button.
        public void Execute()
        {
            if (Enabled && OnExecute != null) OnExecute(new NameValueMap());
        }
    }

    #endregion

    #region Browser

    public class BrowserPanes : StandInList<BrowserPane>
    {
        private _Document m_doc;
        private BrowserPane m_activePane;

        internal BrowserPanes(_Document doc)
        {
            m_doc = doc;
            ClientNodeResources = new ClientNodeResources();
            BrowserPanesEvents = new BrowserPanesEvents();
            m_activePane = new BrowserPane(this, "Model", "AmBrowserArrangement", new BrowserNodeDefinition(doc.DisplayName, "Model"));
            Items.Add(m_activePane);
        }
        internal _Document Document { get { return m_doc; } }
        public ClientNodeResources ClientNodeResources { get; private set; }
        public BrowserPanesEvents BrowserPanesEvents { get; private set; }
        public BrowserPane ActivePane { get { return m_activePane; } }
        public BrowserPane this[string Name]
        {
            get
            {
                return Find(x => x.Name == Name || x.InternalName == Name, "No browser pane " + Name + ".");
            }
        }
        /// <summary>
        /// ExpandedIcon, StateIcon and StateIconToolTipText are ignored in this stub. Only the
        /// label, Id, icon and tooltip reach the definition, while Inventor shows the state icon
        /// and its tooltip on the node.
        /// </summary>
        public ClientBrowserNodeDefinition CreateBrowserNodeDefinition(string Label, int Id, ClientNodeResource Icon, string ToolTipText = "",
            object ExpandedIcon = null, object StateIcon = null, string StateIconToolTipText = "")
        {
            return new ClientBrowserNodeDefinition(Label, Id, Icon, ToolTipText);
        }
        public BrowserPane AddTreeBrowserPane(string Name, string InternalName, BrowserNodeDefinition TopNodeDefinition)
        {
            BrowserPane p = new BrowserPane(this, Name, InternalName, TopNodeDefinition);
            Items.Add(p);
            Host.Changed();
            return p;
        }
        internal void SetActive(BrowserPane pane) { m_activePane = pane; Host.Changed(); }
        internal void Remove(BrowserPane pane)
        {
            Items.Remove(pane);
            if (m_activePane == pane) SetActive(Items[0]);
        }
    }

    public class BrowserPane
    {
        private BrowserPanes m_panes;
        internal BrowserPane(BrowserPanes panes, string name, string internalName, BrowserNodeDefinition top)
        {
            m_panes = panes; Name = name; InternalName = internalName; TopNode = new BrowserNode(null, top);
        }
        public string Name { get; private set; }
        public string InternalName { get; private set; }
        public BrowserNode TopNode { get; private set; }
        public bool Default { get; set; }
        public void Activate() { m_panes.SetActive(this); }
        // The pane gives way to the document's Model pane.
        public void Deactivate()
        {
            if (m_panes.ActivePane == this) m_panes.SetActive(m_panes[1]);
        }
        public void Delete() { m_panes.Remove(this); }
    }

    public class BrowserNode
    {
        internal BrowserNode(BrowserNode parent, BrowserNodeDefinition def)
        {
            Parent = parent; BrowserNodeDefinition = def; BrowserNodes = new BrowserNodesEnumerator();
            def.Nodes.Add(this);
        }
        public BrowserNode Parent { get; private set; }
        public BrowserNodeDefinition BrowserNodeDefinition { get; private set; }
        public BrowserNodesEnumerator BrowserNodes { get; private set; }
        public BrowserNode AddChild(BrowserNodeDefinition BrowserNodeDefinition)
        {
            BrowserNode n = new BrowserNode(this, BrowserNodeDefinition);
            BrowserNodes.Items.Add(n);
            Host.Changed();
            return n;
        }
    }

    public class BrowserNodesEnumerator : StandInList<BrowserNode>
    {
        // The child node whose client definition has this Id.
        public BrowserNode get_ItemById(int Id)
        {
            return Find(x => x.BrowserNodeDefinition is ClientBrowserNodeDefinition && ((ClientBrowserNodeDefinition)x.BrowserNodeDefinition).Id == Id, "No browser node with id " + Id + ".");
        }
    }

    public class BrowserNodeDefinition
    {
        internal List<BrowserNode> Nodes = new List<BrowserNode>();
        internal BrowserNodeDefinition(string label, string tooltip) { Label = label; ToolTipText = tooltip; }
        public string Label { get; protected set; }
        public string ToolTipText { get; private set; }
    }

    public class ClientBrowserNodeDefinition : BrowserNodeDefinition, IAttributable
    {
        private AttributeSets m_attributeSets = new AttributeSets();
        internal ClientBrowserNodeDefinition(string label, int id, ClientNodeResource icon, string tooltip) : base(label, tooltip) { Id = id; Icon = icon; }
        public int Id { get; private set; }
        public ClientNodeResource Icon { get; private set; }
        public AttributeSets AttributeSets { get { return m_attributeSets; } }
        public void SetLabel(string Label) { this.Label = Label; Host.Changed(); }
        // Removes the nodes of this definition, with what is under them.
        public void Delete()
        {
            foreach (BrowserNode n in Nodes)
                if (n.Parent != null) n.Parent.BrowserNodes.Items.Remove(n);
            Nodes.Clear();
            Host.Changed();
        }
    }

    public class ClientNodeResources : StandInList<ClientNodeResource>
    {
        public ClientNodeResource Add(string ClientId, int ResourceId, object Icon)
        {
            ClientNodeResource r = new ClientNodeResource(ClientId, ResourceId, Icon);
            Items.Add(r);
            return r;
        }
        public ClientNodeResource get_ItemById(string ClientId, int ResourceId)
        {
            return Find(x => x.ClientId == ClientId && x.Id == ResourceId, "No client node resource " + ResourceId + ".");
        }
    }

    public class ClientNodeResource
    {
        internal ClientNodeResource(string clientId, int id, object icon) { ClientId = clientId; Id = id; Icon = icon; }
        public string ClientId { get; private set; }
        public int Id { get; private set; }
        public object Icon { get; private set; }
    }

    #endregion
}
