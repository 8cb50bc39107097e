/*
 * Exercises the add-in's settings and marker commands, run either from the IN-Motion command bar
 * by button class name or from a node's context menu. Dialogs are answered by answers queued on
 * the fixture beforehand, and message boxes are collected and checked with Take. Drawn marker axes
 * are read back from the session's per-occurrence graphics data. Hover highlights are read from a
 * named graphics data set of the assembly document.
 */
using System.Linq;
using System.Windows.Forms;
using Inventor;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;
using static INMotion2009Addin.Tests.DialogDriver;

namespace INMotion2009Addin.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Looked up afresh by its label path on every call.
        /// </summary>
        private static BrowserNode ArmMarker(AddinFixture f) { return Node(f.Top, "Movable", "Arm:1", "Markers", "Insert:1"); }
        /// <summary>
        /// Entry 1 of OccurrenceClassList is read as the arm occurrence; each drawn axis is one
        /// coordinate set, so a shown marker gives three.
        /// </summary>
        private static GraphicsCoordinateSet[] ArmMarkerAxes(MotionSessionClass s) { return s.OccurrenceClassList[1].GraphicsDataSetsMarker.OfType<GraphicsCoordinateSet>().ToArray(); }
        /// <summary>
        /// Counts the entries of the data set that hover highlighting draws into.
        /// </summary>
        private static int Highlights(AddinFixture f) { return f.Assembly.Doc.GraphicsDataSetsCollection["INMotionMarkerHighlight"].Count; }

        [Fact]
        public void GravitySetInItsDialogIsStored()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                // All three fields are filled before OK, and GravityArray holds them in X, Y, Z
                // order.
                f.Dialogs.Expect<GravitySettingsCmdDlg>(d => { Type(d, "GravityXTextBox", "0"); Type(d, "GravityYTextBox", "-9.81"); Type(d, "GravityZTextBox", "0"); Click(d, "OKButton"); });
                f.Run("ShowGravitySettingsButton");
                Assert.Equal(new[] { 0, -9.81, 0 }, s.GravityArray);
            }
        }

        [Fact]
        public void AnEmptyGravityFieldIsRefusedAndTheOldGravityKept()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                // X is left as it was and Z is emptied. OK is refused with one message box, and
                // the still-open dialog is then cancelled by the second answer.
                f.Dialogs.Expect<GravitySettingsCmdDlg>(d => { Type(d, "GravityYTextBox", "-9.81"); Type(d, "GravityZTextBox", ""); Click(d, "OKButton"); });
                f.Dialogs.Expect<GravitySettingsCmdDlg>(d => Click(d, "CancelButton"));
                f.Run("ShowGravitySettingsButton");
                Assert.Single(f.Dialogs.Take());
                // GravityArray still holds three zeros, so even the valid Y value was not applied.
                Assert.Equal(new double[3], s.GravityArray);
            }
        }

        [Fact]
        public void ShowingAMarkerDrawsItsThreeAxesAndHidingRemovesThem()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                f.Choose(ArmMarker(f), "Show Marker");
                Assert.Equal(3, ArmMarkerAxes(s).Length);
                // Once the marker is drawn, its menu offers Hide Marker instead of Show Marker,
                // and the reverse after hiding.
                Assert.Contains("Hide Marker", Commands(f.RightClick(ArmMarker(f))));

                f.Choose(ArmMarker(f), "Hide Marker");
                Assert.Empty(ArmMarkerAxes(s));
                Assert.Contains("Show Marker", Commands(f.RightClick(ArmMarker(f))));
            }
        }

        [Fact]
        public void ANewMarkerSizeRedrawsAShownMarkerAndTheHighlightCanBeTurnedOff()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                f.Choose(ArmMarker(f), "Show Marker");
                f.Dialogs.Expect<MarkerSizeCmdDlg>(d => { Type(d, "LengthTextBox", "3"); Type(d, "ThicknessTextBox", "0.4"); Check(d, "HighlightCheckBox", false); Type(d, "DurationTextBox", "4"); Click(d, "OKButton"); });
                f.Run("EditMarkerSizeButton");

                // Each axis runs from point 1 to point 2 of its coordinate set (Inventor
                // collections count from 1), so that distance is the new length 3.
                Assert.All(ArmMarkerAxes(s), axis => Assert.Equal(3, axis[1].DistanceTo(axis[2]), 9));
                Assert.Equal(4, s.HighlightMarkerOnHoverDuration);
                // The stored thickness is 1 although 0.4 was typed.
                Assert.Equal(1, s.MarkerThickness);
                f.App.HostWindow.Hover(ArmMarker(f));
                // With the highlight unchecked, hovering draws nothing into the highlight data
                // set.
                Assert.Equal(0, Highlights(f));
            }
        }

        [Fact]
        public void HoveringAMarkerNodeHighlightsTheMarker()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                f.App.HostWindow.Hover(ArmMarker(f));
                // Index 1 is the first of the highlight's three coordinate sets, and its first
                // point lies at (0, 0, 1).
                GraphicsCoordinateSet x = (GraphicsCoordinateSet)f.Assembly.Doc.GraphicsDataSetsCollection["INMotionMarkerHighlight"][1];
                Assert.Equal(3, Highlights(f));
                Assert.Equal(new[] { 0.0, 0, 1 }, new[] { x[1].X, x[1].Y, x[1].Z });
            }
        }

        [Fact]
        public void ALabelEditInTheINMotionPaneIsCancelled()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                // EditLabel returns false because the edit is cancelled; the label stays Arm:1 and
                // a message box explains why.
                Assert.False(f.App.HostWindow.EditLabel(Node(f.Top, "Movable", "Arm:1"), "Lever"));
                Assert.Contains("Label Cannot be Edited", Assert.Single(f.Dialogs.Take()));
                Assert.Equal("Arm:1", Labels(Node(f.Top, "Movable")).Single());
            }
        }

        [Fact]
        public void AMarkerOfAMovableOccurrenceOffersItsTrace()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                // Assert.Equal compares sequences, so command order matters here. Trace Settings
                // appears only on the movable occurrence's marker, not on the grounded one.
                Assert.Equal(new[] { "Show Marker", "Trace Settings", "Show Plot", "Delete Plot" }, Commands(f.RightClick(ArmMarker(f))));
                Assert.Equal(new[] { "Show Marker", "Show Plot", "Delete Plot" }, Commands(f.RightClick(Node(f.Top, "Grounded", "Base:1", "Markers", "Insert:1"))));
            }
        }

        [Fact]
        public void ATraceTurnedOnInItsDialogIsClearedByDeleteTraces()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                f.Dialogs.Expect<TraceSettingsCmdDlg>(d => { Check(d, "TraceCheckBox"); Click(d, "OKButton"); });
                f.Choose(ArmMarker(f), "Trace Settings");
                // The trace object is reached through the marker class that matches the node's
                // definition, and it is non-null after Trace was checked.
                TraceObjectClass trace = s.GetMarkerClassFromBrowserNodeDefinition(ArmMarker(f).BrowserNodeDefinition).TraceObjectClass;
                Assert.NotNull(trace);

                // A point is added by hand so that Delete Traces has something to clear.
                trace.CoordinateSet.Add(1, f.Assembly.P(1, 2, 3));
                f.Run("DeleteTracesButton");
                Assert.Equal(0, trace.CoordinateSet.Count);
            }
        }

        [Fact]
        public void TheBrowserButtonShowsTheINMotionPaneAgain()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                // The Model pane is made active first, so the button visibly switches back to the
                // IN-Motion pane.
                f.Assembly.Doc.BrowserPanes["Model"].Activate();
                f.Run("MotionBrowserShowButton");
                Assert.Equal("IN-Motion", f.Assembly.Doc.BrowserPanes.ActivePane.Name);
            }
        }

        [Fact]
        public void HelpShowsTheHelpFileThatShipsWithTheAddin()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                string text = null;
                // The text is read inside the answer because Run returns only after the modal
                // dialog has closed.
                f.Dialogs.Expect<TextCmdDlg>(d => { text = Find<TextBox>(d, "TextTextBox").Text; Click(d, "OKButton"); });
                f.Run("ShowINMotionHelpButton");
                Assert.Contains("Set Rotation", text);
                Assert.Contains("Simulation and Playback", text);
            }
        }

        [Fact]
        public void AboutShowsTheProductAndItsVersion()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                string text = null;
                f.Dialogs.Expect<TextCmdDlg>(d => { text = Find<TextBox>(d, "TextTextBox").Text; Click(d, "OKButton"); });
                f.Run("ShowAboutINMotionButton");
                Assert.Contains("IN-Motion 2009", text);
                Assert.Contains("Version 1.0", text);
            }
        }
    }
}
