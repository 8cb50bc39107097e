/*
 * Drives the simulation and playback deck through its controls by name, using DialogDriver, and
 * checks the session's frames, part poses and traces. Simulate opens the deck with its button,
 * types start, end and interval, then clicks Simulate. CrankAt90DegreesPerSecond enters a session,
 * gives the arm's revolute a constant rotation, and simulates one second in steps of 0.1.
 * AssertPose reads a part's origin and x axis from its matrix. Close compares doubles within 1e-9.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Inventor;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;
using static INMotion2009Addin.Tests.DialogDriver;

namespace INMotion2009Addin.Tests
{
    public class DeckTests
    {
        // Opens the deck with its command bar button and simulates from 0 to end in frames interval apart.
        internal static SimulationAndPlaybackDeckCmdDlg Simulate(AddinFixture f, string end, string interval)
        {
            f.Run("ShowSimulationAndPlaybackDeckButton");
            // Single throws unless exactly one deck is open.
            SimulationAndPlaybackDeckCmdDlg deck = System.Windows.Forms.Application.OpenForms.OfType<SimulationAndPlaybackDeckCmdDlg>().Single();
            Type(deck, "StartTextBox", "0");
            Type(deck, "EndTextBox", end);
            Type(deck, "IntervalTextBox", interval);
            Click(deck, "SimulateButton");
            return deck;
        }

        internal static SimulationAndPlaybackDeckCmdDlg CrankAt90DegreesPerSecond(AddinFixture f)
        {
            f.Enter();
            MotionTests.SetConstantRotation(f, Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "90");
            // Running 0 to 1 s at 0.1 s counts both ends, so it gives 11 frames, and at 90 degrees
            // per second the last frame is a quarter turn.
            return Simulate(f, "1", "0.1");
        }

        private static void AssertPose(Matrix m, double[] origin, double[] xAxis)
        {
            // Rows 1 to 3 of column 4 give the origin, and the same rows of column 1 give the x
            // axis.
            double[] actual = { m.get_Cell(1, 4), m.get_Cell(2, 4), m.get_Cell(3, 4), m.get_Cell(1, 1), m.get_Cell(2, 1), m.get_Cell(3, 1) };
            double[] expected = origin.Concat(xAxis).ToArray();
            for (int i = 0; i < 6; i++) Assert.Equal(expected[i], actual[i], 9);
        }

        [Fact]
        public void TheCrankSimulatedAndPlayedTurnsAQuarterAndResetPutsItBack()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                SimulationAndPlaybackDeckCmdDlg deck = CrankAt90DegreesPerSecond(f);
                MotionSessionClass s = f.Session;
                ComponentOccurrence arm = f.Assembly.Doc.ComponentDefinition.Occurrences[2];

                Assert.True(s.SimulatorDeckIsShown);
                Assert.Equal(11, s.SimulationFrameClassList.Count);
                Assert.Equal(1.0, s.SimulationFrameClassList.Last().Time, 9);
                Assert.False(s.ConstraintClassList[0].Constraint.Suppressed);
                // Simulating again while playing stops the playback and leaves Play ready.
                Click(deck, "PlayButton");
                Click(deck, "SimulateButton");
                Assert.True(Find<Button>(deck, "PlayButton").Enabled);

                // Track bar value 10 is the 11th frame at t = 1 s: the origin (5, 0, 1) has turned
                // to (0, 5, 1) and the x axis from (1, 0, 0) to (0, 1, 0).
                Find<TrackBar>(deck, "FrameTrackBar").Value = 10;
                AssertPose(arm.Transformation, new[] { 0.0, 5, 1 }, new[] { 0.0, 1, 0 });

                // Reset restores the pose the arm had before simulating.
                Click(deck, "ResetButton");
                AssertPose(arm.Transformation, new[] { 5.0, 0, 1 }, new[] { 1.0, 0, 0 });
                deck.Close();
                Assert.False(s.SimulatorDeckIsShown);
            }
        }

        [Fact]
        public void ATracedMarkerGetsAPointOnItsCircleAtEachFramePlayed()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                BrowserNode origin = Node(f.Top, "Movable", "Arm:1", "Markers", "Component Origin");
                // The handler is queued before Choose opens the trace dialog, so it can tick the
                // box and confirm.
                f.Dialogs.Expect<TraceSettingsCmdDlg>(d => { Check(d, "TraceCheckBox"); Click(d, "OKButton"); });
                f.Choose(origin, "Trace Settings");
                SimulationAndPlaybackDeckCmdDlg deck = CrankAt90DegreesPerSecond(f);

                Click(deck, "PlayButton");
                Stopwatch clock = Stopwatch.StartNew();
                while (!Find<Button>(deck, "PlayButton").Enabled && clock.ElapsedMilliseconds < 30000) System.Windows.Forms.Application.DoEvents();

                GraphicsCoordinateSet trace = f.Session.GetMarkerClassFromBrowserNodeDefinition(origin.BrowserNodeDefinition).TraceObjectClass.CoordinateSet;
                Assert.Equal(11, trace.Count);
                for (int i = 1; i <= 11; i++)
                {
                    // Trace point i is frame i - 1 at t = (i - 1) * 0.1 s and angle 90 degrees
                    // times t; i = 11 gives pi/2, which is the point (0, 5, 1).
                    double angle = Math.PI / 2 * (i - 1) / 10;
                    Assert.Equal(new[] { 5 * Math.Cos(angle), 5 * Math.Sin(angle), 1 }, new[] { trace[i].X, trace[i].Y, trace[i].Z }, new Close());
                }
                deck.Close();
            }
        }

        [Fact]
        public void AnEndTimeBeforeTheStartTimeIsRefused()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                f.Run("ShowSimulationAndPlaybackDeckButton");
                SimulationAndPlaybackDeckCmdDlg deck = System.Windows.Forms.Application.OpenForms.OfType<SimulationAndPlaybackDeckCmdDlg>().Single();
                Type(deck, "StartTextBox", "1");
                Type(deck, "EndTextBox", "0.5");
                Click(deck, "SimulateButton");
                System.Windows.Forms.Application.DoEvents();

                // The refusal shows one dialog, no frames are made, and TimeEnd keeps 1.0 instead
                // of taking 0.5.
                Assert.Single(f.Dialogs.Take());
                Assert.Empty(f.Session.SimulationFrameClassList);
                Assert.Equal(1.0, f.Session.SimulationSettings.TimeEnd);
                deck.Close();
            }
        }

        [Fact]
        public void AnOscillatingTranslationMovesItsPartAlongTheAxis()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                ConstraintClass cylindrical = s.ConstraintClassList[1];
                cylindrical.TranslationClass = new TranslationClass(cylindrical) { OscillationBool = true, Frequency = 1, Amplitude = 10 };
                s.AddMotionBrowserNode(cylindrical, cylindrical.TranslationClass);
                // From 0 to 0.25 s in steps of 0.05 there are six frames, and track bar value 5 is
                // t = 0.25.
                SimulationAndPlaybackDeckCmdDlg deck = Simulate(f, "0.25", "0.05");

                Find<TrackBar>(deck, "FrameTrackBar").Value = 5;
                // 10 mm * sin(2*pi*1*0.25) along the cylinders' axis, x
                AssertPose(f.Assembly.Doc.ComponentDefinition.Occurrences[3].Transformation, new[] { 1.0, 20, 0 }, new[] { 1.0, 0, 0 });
                deck.Close();
            }
        }

        /// <summary>
        /// Every hash is 0, so values that differ within the tolerance still hash alike and are
        /// compared through Equals.
        /// </summary>
        private class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-9; }
            public int GetHashCode(double a) { return 0; }
        }
    }
}
