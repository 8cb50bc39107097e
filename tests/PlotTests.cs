/*
 * Checks the plot window that a browser node's command opens once a simulation has run. The window
 * is found among the application's open forms, and its time base and series values are compared
 * with the expected motion. Each plotting test first simulates through a DeckTests helper and
 * closes the window that helper returns.
 */
using System;
using System.Linq;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;

namespace INMotion2009Addin.Tests
{
    public class PlotTests
    {
        /// <summary>
        /// SingleOrDefault gives null when no plot window is open and throws if two are open, so a
        /// second window also fails the test.
        /// </summary>
        private static PlotCmdDlg OpenPlot() { return System.Windows.Forms.Application.OpenForms.OfType<PlotCmdDlg>().SingleOrDefault(); }

        [Fact]
        public void AMarkersPlotFollowsItsCircleAndDeletePlotClosesIt()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                // The 11 samples checked below run from 0 to 1 s in steps of 0.1 s, over which the
                // arm turns a right angle.
                DeckTests.CrankAt90DegreesPerSecond(f).Close();
                Inventor.BrowserNode origin = Node(f.Top, "Movable", "Arm:1", "Markers", "Component Origin");
                f.Choose(origin, "Show Plot");

                PlotCmdDlg plot = OpenPlot();
                Assert.Equal(new[] { "X (mm)", "Y (mm)", "Z (mm)" }, plot.SeriesNames);
                for (int i = 0; i <= 10; i++)
                {
                    // Sample i lies at 0.1*i s, i/10 of a right angle. For example, i = 5 gives 45
                    // degrees, so X = Y = 50*cos(pi/4), about 35.355 mm, while Z stays at 10 mm.
                    double angle = Math.PI / 2 * i / 10;
                    Assert.Equal(0.1 * i, plot.Times[i], 9);
                    Assert.Equal(50 * Math.Cos(angle), plot.Values[0][i], 9);
                    Assert.Equal(50 * Math.Sin(angle), plot.Values[1][i], 9);
                    Assert.Equal(10, plot.Values[2][i], 9);
                }

                // Delete Plot closes the window, so no plot form remains.
                f.Choose(origin, "Delete Plot");
                Assert.Null(OpenPlot());
            }
        }

        [Fact]
        public void ASpringOnADrivenCylindricalJointGraphsItsForceAtEachFrame()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                ConstraintClass cylindrical = s.ConstraintClassList[1];
                // The motion and the spring are set on the classes directly and their nodes are
                // added by hand, not through dialogs. The speed 10 is the one the expected forces
                // below rely on.
                cylindrical.TranslationClass = new TranslationClass(cylindrical) { ConstantValue = 10 };
                s.AddMotionBrowserNode(cylindrical, cylindrical.TranslationClass);
                cylindrical.LinearSpringPropertyClass = new LinearSpringPropertyClass(cylindrical) { Value = 2, FreeLength = 0 };
                s.AddDynamicPropertyBrowserNode(cylindrical, cylindrical.LinearSpringPropertyClass);
                // The five values checked below belong to t = 0, 0.25, 0.5, 0.75 and 1 s.
                DeckTests.Simulate(f, "1", "0.25").Close();

                f.Choose(Node(f.Top, "Springs", "Mate:1:(Linear Spring)"), "Force/Torque Graph");
                PlotCmdDlg graph = OpenPlot();
                // 10 mm/s moves marker J away from marker I: DZ = -0.01*t m, so -2000*(DZ-0) = 20*t N
                Assert.Equal(new[] { 0.0, 5, 10, 15, 20 }, graph.Values[0].Select(v => Math.Round(v, 6)));
                // The second series stays at zero in all five frames.
                Assert.Equal(new double[5], graph.Values[1]);
                graph.Close();
            }
        }

        [Fact]
        public void ShowPlotBeforeAnySimulationOpensNoWindow()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                f.Choose(Node(f.Top, "Movable", "Arm:1", "Markers", "Component Origin"), "Show Plot");
                // Without results the command only shows a message containing "simulate first".
                Assert.Contains("simulate first", Assert.Single(f.Dialogs.Take()));
                Assert.Null(OpenPlot());
            }
        }
    }
}
