// Test helper: the add-in loaded in the Inventor stand-in as Inventor loads it (behind the licence check),
// entering and leaving IN-Motion through the host, and a driver for the dialogs a command opens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Inventor;
using INMotion2009Addin;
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

        public readonly StandardAddInServer Server = new StandardAddInServer();

        // The licence stand-in refuses, so the add-in is loaded behind the check, as Activate loads it
        // once the check passes; unless load is false.
        public AddinFixture(Func<Inventor.Application, StandInAssembly> build, bool load = true)
        {
            if (load)
            {
                // Calls the private loader by name with the same arguments Activate receives;
                // renaming that method makes GetMethod return null and every fixture fail here.
                typeof(StandardAddInServer).GetMethod("LoadINMotionAddin", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Server, new object[] { new ApplicationAddInSite(App), true });
            }
            // Built after loading, so the add-in is already running when the document opens.
            Assembly = build(App);
        }

        private static string Name(string buttonClass) { return "INMotion2009:StandardAddInServer:" + buttonClass; }

        // The user right-clicks a node of the IN-Motion pane and chooses a command of its menu.
        public CommandBar RightClick(BrowserNode node) { return App.HostWindow.RightClick(node); }
        public static IEnumerable<string> Commands(CommandBar menu) { return menu.Controls.Cast<CommandBarControl>().Select(c => c.DisplayName); }
        // The user clicks a button of the IN-Motion command bar.
        public void Run(string buttonClass)
        {
            CommandBar bar = App.UserInterfaceManager.CommandBars["INMotion2009:StandardAddInServer:MotionAddInCommandBar"];
            // The button must be on the bar exactly once.
            bar.Controls.Cast<CommandBarControl>().Single(c => c.ControlDefinition.InternalName == Name(buttonClass)).ControlDefinition.Execute();
        }
        public void Choose(BrowserNode node, string command)
        {
            // FirstOrDefault with an assert gives a message naming the missing command instead of
            // a bare exception.
            CommandBarControl control = RightClick(node).Controls.Cast<CommandBarControl>().FirstOrDefault(c => c.DisplayName == command);
            Assert.True(control != null, command + " is not on the menu of " + node.BrowserNodeDefinition.Label);
            control.ControlDefinition.Execute();
        }

        /// <summary>
        /// Reads the add-in's static state, shared by every fixture in the process, which stays
        /// right only because tests run one at a time.
        /// </summary>
        public MotionSessionClass Session { get { return InventorButton.GetMotionSessionClass(); } }
        public BrowserNode Top { get { return Session.INMotionBrowserPane.TopNode; } }

        // The user switches the assembly to IN-Motion with the host's environment switch, and back.
        public MotionSessionClass Enter()
        {
            // Setting the host's active environment is what makes the add-in create the session
            // read next.
            App.UserInterfaceManager.ActiveEnvironment = App.UserInterfaceManager.Environments["INxMotionEnvironment"];
            return Session;
        }
        public void Leave()
        {
            App.UserInterfaceManager.ActiveEnvironment = App.UserInterfaceManager.Environments["AMxAssemblyEnvironment"];
        }

        // No message box that the test did not take.
        public void Dispose()
        {
            // Stops answering and closes the host window before checking, so a message box the
            // test never took fails it here.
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

    // Answers the dialogs that a command opens: a modal one blocks the test's thread, so a timer on that
    // thread finds it and runs the next expected answer; message boxes are recorded and closed.
    public class DialogDriver : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks every 50 ms on the test's thread, inside the message loop a
        /// modal dialog runs.
        /// </summary>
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

        /// <summary>
        /// Above zero after a command means an expected dialog never opened.
        /// </summary>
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
            // The newest visible form is taken to be the one on top.
            Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (form == null) return;
            // The message box form is found by its type name; when its text field is absent only
            // the caption is recorded. Answers go strictly in order: a form that is not the next
            // expected type waits.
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
            // Any control that is not a check box is taken to be a radio button; other kinds throw
            // on the cast.
            if (c is CheckBox) ((CheckBox)c).Checked = value; else ((RadioButton)c).Checked = value;
        }
        public static void Click(Form dialog, string button) { Find<Button>(dialog, button).PerformClick(); }
        public static T Find<T>(Form dialog, string name) where T : Control
        {
            // Searches nested containers too; the name must match exactly one control.
            Control[] found = dialog.Controls.Find(name, true);
            Assert.True(found.Length == 1, "no control " + name + " in " + dialog.Text);
            return (T)found[0];
        }

        public void Dispose() { m_timer.Stop(); m_timer.Dispose(); }
    }
}
