/*
 * Checks how the add-in server loads into the host and leaves it. Activation with a refusing
 * licence creates nothing. A normal load creates the command bar, the environment and the context
 * menu commands. The tests also cover entering and leaving IN-Motion, saving and closing the
 * document, and deactivation. Most tests use a fixture with the add-in already loaded; the refusal
 * test passes load false and calls Activate itself. InventorButton.MotionSessionClassList is
 * static state shared across tests, and parallel test runs are disabled for the assembly.
 */
using System.Linq;
using Inventor;
using INMotion2009;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.DialogDriver;

namespace INMotion2009Addin.Tests
{
    public class StartTests
    {
        private static bool Offered(AddinFixture f)
        {
            // Looks the environment up by internal name among the host's parallel environments.
            return f.App.UserInterfaceManager.ParallelEnvironments.Cast<Inventor.Environment>().Any(e => e.InternalName == "INxMotionEnvironment");
        }

        [Fact]
        public void ActivateWithTheRefusingLicenceLoadsNothing()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank, false))
            {
                // Pressing Activate in the activation dialog leads to a refusal message.
                f.Dialogs.Expect<VeldatixActivationCmdDlg>(d => Click(d, "ActivateButton"));
                f.Server.Activate(new ApplicationAddInSite(f.App), true);

                Assert.Contains("not been activated", Assert.Single(f.Dialogs.Take()));
                // No control definitions exist, so nothing was registered before the refusal.
                Assert.Equal(0, f.App.CommandManager.ControlDefinitions.Count);
                Assert.DoesNotContain(f.App.UserInterfaceManager.Environments.Cast<Inventor.Environment>(), e => e.InternalName == "INxMotionEnvironment");
                // Inventor unloads the add-in that did not load: nothing to release, no error.
                f.Server.Deactivate();
            }
        }

        [Fact]
        public void LoadingMakesTheCommandBarTheEnvironmentAndTheContextMenuCommands()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                CommandBar bar = f.App.UserInterfaceManager.CommandBars["INMotion2009:StandardAddInServer:MotionAddInCommandBar"];
                // Controls are compared in order, so the order of the bar's buttons is part of the
                // check.
                Assert.Equal(new[] { "Simulation and Playback", "Gravity", "Marker Size", "IN-Motion Browser", "Delete Traces", "Help", "About IN-Motion" },
                    bar.Controls.Cast<CommandBarControl>().Select(c => c.DisplayName));
                Assert.True(Offered(f));
                Assert.Same(bar, f.App.UserInterfaceManager.Environments["INxMotionEnvironment"].PanelBar.DefaultCommandBar);
                CommandCategory contextMenu = f.App.CommandManager.CommandCategories.Cast<CommandCategory>().Single(c => c.InternalName == "fwxcontextmenucategory");
                // The context menu category holds 17 button definitions, each carrying the
                // add-in's internal-name prefix.
                Assert.Equal(17, contextMenu.Count);
                Assert.All(contextMenu.Cast<ButtonDefinition>(), d => Assert.StartsWith("INMotion2009:StandardAddInServer:", d.InternalName));
            }
        }

        [Fact]
        public void SwitchingToINMotionMakesTheSessionAndSuspendingItBringsBackTheModelPane()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                // Entering makes exactly one session, and it is the same object the fixture
                // returns.
                Assert.Same(s, Assert.Single(InventorButton.MotionSessionClassList));
                Assert.Equal("IN-Motion", f.Assembly.Doc.BrowserPanes.ActivePane.Name);
                f.Leave();
                Assert.Equal("Model", f.Assembly.Doc.BrowserPanes.ActivePane.Name);
            }
        }

        [Fact]
        public void SavingTheDocumentStoresTheINMotionData()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                // GravityArray is set directly; saving writes it into an attribute set on the
                // component definition, where the Z value is read back.
                f.Enter().GravityArray = new[] { 0, 0, -9.81 };
                f.Assembly.Doc.Save();
                AttributeSet gravity = f.Assembly.Doc.ComponentDefinition.AttributeSets["INMotionGravityAttributeSet"];
                Assert.Equal(-9.81, gravity["GravityZAttribute"].Value);
            }
        }

        [Fact]
        public void ClosingTheDocumentDropsItsSession()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                f.Assembly.Doc.Close();
                // Closing the document removes its session, leaving the list empty but not null.
                Assert.Empty(InventorButton.MotionSessionClassList);
            }
        }

        [Fact]
        public void INMotionIsOfferedForAssembliesOnly()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                // The new part document becomes active, so IN-Motion is not offered until the
                // assembly is activated again.
                f.App.Documents.Add(DocumentTypeEnum.kPartDocumentObject);
                Assert.False(Offered(f));
                f.Assembly.Doc.Activate();
                Assert.True(Offered(f));
            }
        }

        [Fact]
        public void DeactivateQuitsTheSessionsSolvers()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                // Called so that a solver object exists for Deactivate to quit.
                s.InitializeCADSMClass();
                INMotion2009Class solver = s.CADSMClass;
                f.Leave();
                f.Server.Deactivate();

                Assert.True(solver.Quitted);
                // After Deactivate the session list is null, not merely empty.
                Assert.Null(InventorButton.MotionSessionClassList);
                // Deactivate ends with Marshal.ReleaseComObject(application), which the managed stand-in is not.
                Assert.Contains("Com object", Assert.Single(f.Dialogs.Take()));
                // The unloaded add-in no longer handles the host's events.
                f.Assembly.Doc.Close();
            }
        }
    }
}
