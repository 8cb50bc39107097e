// Test helper: the add-in in the Inventor stand-in, entering and leaving IN-Motion the way
// StandardAddInServer's environment handler does, and a driver for the dialogs a job opens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Inventor;
using INMotion2009Project;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace INMotion2009Addin.Tests
{
    // The add-in in the Inventor stand-in, on an assembly that build makes.
    public class AddinFixture : IDisposable
    {
        public readonly Inventor.Application App = new Inventor.Application();
        public readonly DialogDriver Dialogs = new DialogDriver();
        public StandInAssembly Assembly;

        public AddinFixture(Func<Inventor.Application, StandInAssembly> build)
        {
            InventorButton.InventorApplication = App;
            InventorButton.ClientId = "{4bd62358-648c-41fd-a81e-8a6e335db9c4}";
            InventorButton.InstantiateMotionClassList();
            InventorButton.WindowsWrapperForForm = new WindowsWrapperForForm(App.MainFrameHWND);
            MakeButtons();
            MakeEnvironment();
            Assembly = build(App);
        }

        // The buttons, as LoadINMotionAddin will make them (until issue "Start").
        private void MakeButtons()
        {
            CommandCategory contextMenu = App.CommandManager.CommandCategories.Cast<CommandCategory>().First(c => c.InternalName == "fwxcontextmenucategory");
            contextMenu.Add(new SetRotationButton("Set Rotation", Name("SetRotationButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Sets a rotation on the joint", "Set Rotation", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new SetTranslationButton("Set Translation", Name("SetTranslationButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Sets a translation on the joint", "Set Translation", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new DeleteMotionButton("Delete Motion", Name("DeleteMotionButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Deletes the motion", "Delete Motion", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AllowZRotationButton("Allow Z Rotation", Name("AllowZRotationButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Allows or locks the joint's Z rotation", "Allow Z Rotation", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointForceButton("Add Force", Name("AddJointForceButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a force along the joint", "Add Force", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointTorqueButton("Add Torque", Name("AddJointTorqueButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a torque about the joint", "Add Torque", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointLinearSpringButton("Add Linear Spring", Name("AddJointLinearSpringButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a linear spring to the joint", "Add Linear Spring", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointLinearDamperButton("Add Linear Damper", Name("AddJointLinearDamperButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a linear damper to the joint", "Add Linear Damper", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointRotarySpringButton("Add Rotary Spring", Name("AddJointRotarySpringButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a rotary spring to the joint", "Add Rotary Spring", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new AddJointRotaryDamperButton("Add Rotary Damper", Name("AddJointRotaryDamperButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Adds a rotary damper to the joint", "Add Rotary Damper", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new DeleteDynamicPropertyButton("Delete Property", Name("DeleteDynamicPropertyButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Deletes the force, torque, spring or damper", "Delete Property", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new ShowMarkerButton("Show Marker", Name("ShowMarkerButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Shows the marker", "Show Marker", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new HideMarkerButton("Hide Marker", Name("HideMarkerButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Hides the marker", "Hide Marker", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new TraceSettingsButton("Trace Settings", Name("TraceSettingsButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Traces the marker during playback", "Trace Settings", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            new ShowGravitySettingsButton("Gravity", Name("ShowGravitySettingsButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Gravity of the simulation", "Gravity", ButtonDisplayEnum.kAlwaysDisplayText);
            new EditMarkerSizeButton("Marker Size", Name("EditMarkerSizeButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Size and highlight of the markers", "Marker Size", ButtonDisplayEnum.kAlwaysDisplayText);
            new MotionBrowserShowButton("IN-Motion Browser", Name("MotionBrowserShowButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Shows the IN-Motion browser", "IN-Motion Browser", ButtonDisplayEnum.kAlwaysDisplayText);
            new DeleteTracesButton("Delete Traces", Name("DeleteTracesButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Deletes the markers' traces", "Delete Traces", ButtonDisplayEnum.kAlwaysDisplayText);
            new ShowINMotionHelpButton("Help", Name("ShowINMotionHelpButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "IN-Motion help", "Help", ButtonDisplayEnum.kAlwaysDisplayText);
            new ShowAboutINMotionButton("About IN-Motion", Name("ShowAboutINMotionButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "About IN-Motion", "About IN-Motion", ButtonDisplayEnum.kAlwaysDisplayText);
            new ShowSimulationAndPlaybackDeckButton("Simulation and Playback", Name("ShowSimulationAndPlaybackDeckButton"), CommandTypesEnum.kShapeEditCmdType, InventorButton.ClientId, "Simulates and plays back the motion", "Simulation and Playback", ButtonDisplayEnum.kAlwaysDisplayText);
            contextMenu.Add(new ShowPlotButton("Show Plot", Name("ShowPlotButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Plots the marker's position", "Show Plot", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new DeletePlotButton("Delete Plot", Name("DeletePlotButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Deletes the marker's plot", "Delete Plot", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
            contextMenu.Add(new ShowForceTorqueGraphButton("Force/Torque Graph", Name("ShowForceTorqueGraphButton"), CommandTypesEnum.kQueryOnlyCmdType, InventorButton.ClientId, "Graphs the force and torque", "Force/Torque Graph", ButtonDisplayEnum.kAlwaysDisplayText).ButtonDefinition);
        }
        private static string Name(string buttonClass) { return "INMotion2009:StandardAddInServer:" + buttonClass; }

        // The user right-clicks a node of the IN-Motion pane and chooses a command of its menu.
        public CommandBar RightClick(BrowserNode node) { return App.HostWindow.RightClick(node); }
        public static IEnumerable<string> Commands(CommandBar menu) { return menu.Controls.Cast<CommandBarControl>().Where(c => c.ControlDefinition != null).Select(c => c.DisplayName); }
        // The user clicks a button of the IN-Motion command bar.
        public void Run(string buttonClass) { App.CommandManager.ControlDefinitions[Name(buttonClass)].Execute(); }
        public void Choose(BrowserNode node, string command)
        {
            CommandBarControl control = RightClick(node).Controls.Cast<CommandBarControl>().FirstOrDefault(c => c.ControlDefinition != null && c.DisplayName == command);
            Assert.True(control != null, command + " is not on the menu of " + node.BrowserNodeDefinition.Label);
            control.ControlDefinition.Execute();
        }

        public MotionSessionClass Session { get { return InventorButton.GetMotionSessionClass(); } }
        public BrowserNode Top { get { return Session.INMotionBrowserPane.TopNode; } }

        // The user switches the assembly to IN-Motion, and back to the assembly environment.
        public MotionSessionClass Enter()
        {
            App.UserInterfaceManager.ActiveEnvironment = App.UserInterfaceManager.Environments["INxMotionEnvironment"];
            return Session;
        }
        public void Leave()
        {
            App.UserInterfaceManager.ActiveEnvironment = App.UserInterfaceManager.Environments["AMxAssemblyEnvironment"];
        }

        // The IN-Motion environment and StandardAddInServer's handler of its activation and suspension,
        // as LoadINMotionAddin will make and hook them (until issue "Start").
        private void MakeEnvironment()
        {
            App.UserInterfaceManager.ParallelEnvironments.Add(App.UserInterfaceManager.Environments.Add("IN-Motion", "INxMotionEnvironment", InventorButton.ClientId));
            App.UserInterfaceManager.UserInterfaceEvents.OnEnvironmentChange += delegate (Inventor.Environment environment, EnvironmentStateEnum state, EventTimingEnum timing, NameValueMap context, out HandlingCodeEnum handling)
            {
                handling = HandlingCodeEnum.kEventHandled;
                if (environment.InternalName != "INxMotionEnvironment" || timing != EventTimingEnum.kBefore) return;
                MotionSessionClass session = InventorButton.GetMotionSessionClass();
                if (state == EnvironmentStateEnum.kSuspendEnvironmentState)
                {
                    session.RestoreAssemblyModelBrowserPane();
                }
                else if (session == null)
                {
                    InventorButton.SplashFormStart();
                    session = new MotionSessionClass(App);
                    InventorButton.MotionSessionClassList.Add(session);
                    session.UpdateMotionBrowser();
                }
                else
                {
                    session.RefreshOccurrencesAndConstraintsNodes();
                }
            };
        }

        // No message box that the test did not take.
        public void Dispose()
        {
            Dialogs.Dispose();
            App.HostWindow.Dispose();
            Assert.Empty(Dialogs.Messages);
        }

        // The node under parent whose label is the first of path, then the next under that, and so on.
        public static BrowserNode Node(BrowserNode parent, params string[] path)
        {
            foreach (string label in path)
            {
                BrowserNode found = Children(parent).FirstOrDefault(n => n.BrowserNodeDefinition.Label == label);
                Assert.True(found != null, "no node " + label + " under " + parent.BrowserNodeDefinition.Label + ": " + string.Join(", ", Labels(parent)));
                parent = found;
            }
            return parent;
        }
        public static IEnumerable<BrowserNode> Children(BrowserNode parent) { return parent.BrowserNodes.Cast<BrowserNode>(); }
        public static IEnumerable<string> Labels(BrowserNode parent) { return Children(parent).Select(n => n.BrowserNodeDefinition.Label); }
    }

    // Answers the dialogs that a job opens: a modal one blocks the test's thread, so a timer on that
    // thread finds it and runs the next expected answer; message boxes are recorded and closed.
    public class DialogDriver : IDisposable
    {
        private readonly Timer m_timer = new Timer { Interval = 50 };
        private readonly Queue<KeyValuePair<Type, Action<Form>>> m_answers = new Queue<KeyValuePair<Type, Action<Form>>>();
        public readonly List<string> Messages = new List<string>();

        public DialogDriver()
        {
            m_timer.Tick += delegate { Answer(); };
            m_timer.Start();
        }

        public void Expect<T>(Action<T> answer) where T : Form
        {
            m_answers.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => answer((T)f)));
        }

        public int Pending { get { return m_answers.Count; } }

        // The message boxes shown so far, which the test has now seen.
        public List<string> Take()
        {
            List<string> seen = new List<string>(Messages);
            Messages.Clear();
            return seen;
        }

        // One answer a tick, to the newest form shown.
        private void Answer()
        {
            Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (form == null) return;
            if (form.GetType().Name == "MessageBoxForm")
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                form.Close();
            }
            else if (m_answers.Count > 0 && m_answers.Peek().Key.IsInstanceOfType(form))
            {
                // Posted, so that a message box the answer opens is answered in its turn.
                Action<Form> answer = m_answers.Dequeue().Value;
                form.BeginInvoke(new MethodInvoker(() => answer(form)));
            }
        }

        // What the user does in a dialog, by the names of its controls.
        public static void Type(Form dialog, string textBox, string text) { Find<TextBox>(dialog, textBox).Text = text; }
        public static void Pick(Form dialog, string comboBox, int index) { Find<ComboBox>(dialog, comboBox).SelectedIndex = index; }
        public static void Check(Form dialog, string name, bool value = true)
        {
            Control c = Find<Control>(dialog, name);
            if (c is CheckBox) ((CheckBox)c).Checked = value; else ((RadioButton)c).Checked = value;
        }
        public static void Click(Form dialog, string button) { Find<Button>(dialog, button).PerformClick(); }
        public static T Find<T>(Form dialog, string name) where T : Control
        {
            Control[] found = dialog.Controls.Find(name, true);
            Assert.True(found.Length == 1, "no control " + name + " in " + dialog.Text);
            return (T)found[0];
        }

        public void Dispose() { m_timer.Stop(); m_timer.Dispose(); }
    }
}
