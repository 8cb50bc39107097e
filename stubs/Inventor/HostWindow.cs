// Stand-in for Inventor's main window (namespace Inventor): one plain Form with an environment switch,
// the active environment's command bar buttons, Save and Close, and the active browser pane as a tree
// with its right-click menu. Its public methods are what the user does there; tests call them too.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Inventor
{
    public class HostWindow : Form
    {
        private Application m_app;
        private ComboBox m_environments = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private FlowLayoutPanel m_bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private TreeView m_tree = new TreeView { Dock = DockStyle.Fill, LabelEdit = true, ShowNodeToolTips = true, HideSelection = false };
        private Timer m_timer = new Timer { Interval = 200 };
        private int m_shownVersion = -1;
        private bool m_filling;

        internal HostWindow(Application app)
        {
            m_app = app;
            Text = "Inventor (stand-in)";
            Size = new Size(520, 640);
            Button save = new Button { Text = "Save", AutoSize = true };
            Button close = new Button { Text = "Close", AutoSize = true };
            save.Click += delegate { if (m_app.ActiveDocument != null) m_app.ActiveDocument.Save(); };
            close.Click += delegate { if (m_app.ActiveDocument != null) m_app.ActiveDocument.Close(); };
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { m_environments, save, close });
            Controls.Add(m_tree);
            Controls.Add(m_bar);
            Controls.Add(top);
            m_environments.SelectedIndexChanged += delegate
            {
                if (!m_filling && m_environments.SelectedItem != null) m_app.UserInterfaceManager.ActiveEnvironment = ((EnvironmentItem)m_environments.SelectedItem).Environment;
            };
            m_tree.NodeMouseClick += (s, e) =>
            {
                BrowserNode node = e.Node.Tag as BrowserNode;
                if (node == null) return;
                if (e.Button == MouseButtons.Right) ShowContextMenu(node, e.Location);
                else Select(node);
            };
            m_tree.NodeMouseHover += (s, e) => { if (e.Node.Tag != null) Hover((BrowserNode)e.Node.Tag); };
            m_tree.BeforeLabelEdit += (s, e) => e.CancelEdit = e.Node.Tag == null;
            m_tree.AfterLabelEdit += (s, e) => { if (e.Label != null) e.CancelEdit = !EditLabel((BrowserNode)e.Node.Tag, e.Label); };
            m_timer.Tick += delegate { if (m_shownVersion != Host.Version) Fill(); };
            m_timer.Start();
            CreateHandle();
        }

        // The user selects a node of the active pane.
        public void Select(BrowserNode node)
        {
            m_app.ActiveDocument.SelectSet.Select(node.BrowserNodeDefinition);
        }

        // The user right-clicks a node: it is selected, the add-ins fill the context menu, which is returned.
        public CommandBar RightClick(BrowserNode node)
        {
            // Each right-click starts from a new, empty CommandBar, so the menu holds only what
            // the add-ins' OnContextMenu handlers add. In Inventor, the context menu already
            // carries its own commands before the event fires.
            Select(node);
            CommandBar menu = new CommandBar("Context Menu", "ContextMenu");
            m_app.CommandManager.UserInputEvents.FireContextMenu(SelectionDeviceEnum.kBrowserSelection, menu);
            return menu;
        }

        // The pointer rests on a node: the objects to highlight for it.
        public ObjectCollection Hover(BrowserNode node)
        {
            return m_app.ActiveDocument.BrowserPanes.BrowserPanesEvents.FireGetDisplayObjects(node.BrowserNodeDefinition);
        }

        // The user edits a node's label; false when an add-in cancels it.
        public bool EditLabel(BrowserNode node, string label)
        {
            BrowserPanesEvents events = m_app.ActiveDocument.BrowserPanes.BrowserPanesEvents;
            if (events.FireLabelEdit(node.BrowserNodeDefinition, label, EventTimingEnum.kBefore) == HandlingCodeEnum.kEventCanceled) return false;
            ClientBrowserNodeDefinition def = node.BrowserNodeDefinition as ClientBrowserNodeDefinition;
            if (def != null) def.SetLabel(label);
            events.FireLabelEdit(node.BrowserNodeDefinition, label, EventTimingEnum.kAfter);
            return true;
        }

        private void ShowContextMenu(BrowserNode node, System.Drawing.Point location)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (CommandBarControl control in RightClick(node).Controls)
            {
                ButtonDefinition def = control.ControlDefinition;
                strip.Items.Add(def.DisplayName, null, delegate { def.Execute(); });
            }
            if (strip.Items.Count > 0) strip.Show(m_tree, location);
        }

        private void Fill()
        {
            m_shownVersion = Host.Version;
            m_filling = true;
            Document doc = m_app.ActiveDocument;
            UserInterfaceManager ui = m_app.UserInterfaceManager;
            Text = "Inventor (stand-in)" + (doc == null ? "" : " - " + doc.DisplayName);
            m_environments.Items.Clear();
            if (doc != null)
            {
                string baseName = doc.DocumentType == DocumentTypeEnum.kAssemblyDocumentObject ? "AMxAssemblyEnvironment" : "PMxPartEnvironment";
                m_environments.Items.Add(new EnvironmentItem(ui.Environments[baseName]));
                foreach (Environment env in ui.ParallelEnvironments) m_environments.Items.Add(new EnvironmentItem(env));
                foreach (EnvironmentItem item in m_environments.Items)
                    if (item.Environment == ui.ActiveEnvironment) m_environments.SelectedItem = item;
            }
            m_bar.Controls.Clear();
            CommandBar bar = ui.ActiveEnvironment.PanelBar.DefaultCommandBar;
            if (bar != null)
            {
                foreach (CommandBarControl control in bar.Controls)
                {
                    ButtonDefinition def = control.ControlDefinition;
                    Button button = new Button { Text = def.DisplayName, AutoSize = true };
                    button.Click += delegate { def.Execute(); };
                    m_bar.Controls.Add(button);
                }
            }
            m_tree.BeginUpdate();
            m_tree.Nodes.Clear();
            if (doc != null) m_tree.Nodes.Add(TreeNodeOf(doc.BrowserPanes.ActivePane.TopNode));
            // The Model pane lists the assembly's occurrences and constraints.
            if (doc is AssemblyDocument && doc.BrowserPanes.ActivePane == doc.BrowserPanes[1])
            {
                AssemblyComponentDefinition def = ((AssemblyDocument)doc).ComponentDefinition;
                foreach (ComponentOccurrence occ in def.Occurrences) m_tree.Nodes[0].Nodes.Add(occ.Name + (occ.Grounded ? " (grounded)" : ""));
                foreach (AssemblyConstraint c in def.Constraints) m_tree.Nodes[0].Nodes.Add(c.Name + (c.Suppressed ? " (suppressed)" : ""));
            }
            m_tree.ExpandAll();
            m_tree.EndUpdate();
            m_filling = false;
        }

        private static TreeNode TreeNodeOf(BrowserNode node)
        {
            TreeNode t = new TreeNode(node.BrowserNodeDefinition.Label) { Tag = node, ToolTipText = node.BrowserNodeDefinition.ToolTipText };
            foreach (BrowserNode child in node.BrowserNodes) t.Nodes.Add(TreeNodeOf(child));
            return t;
        }

        private class EnvironmentItem
        {
            public EnvironmentItem(Environment env) { Environment = env; }
            public Environment Environment;
            public override string ToString() { return Environment.DisplayName; }
        }
    }
}
