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
            Assembly = build(App);
        }

        public MotionSessionClass Session { get { return InventorButton.GetMotionSessionClass(); } }
        public BrowserNode Top { get { return Session.INMotionBrowserPane.TopNode; } }

        // As StandardAddInServer.m_userInterfaceEvents_OnEnvironmentChange on activating IN-Motion.
        public MotionSessionClass Enter()
        {
            MotionSessionClass session = InventorButton.GetMotionSessionClass();
            if (session == null)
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
            return session;
        }

        // As the handler on suspending IN-Motion.
        public void Leave()
        {
            InventorButton.GetMotionSessionClass().RestoreAssemblyModelBrowserPane();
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

        private void Answer()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible) continue;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                    form.Close();
                }
                else if (m_answers.Count > 0 && m_answers.Peek().Key.IsInstanceOfType(form))
                {
                    m_answers.Dequeue().Value(form);
                }
            }
        }

        public void Dispose() { m_timer.Stop(); m_timer.Dispose(); }
    }
}
