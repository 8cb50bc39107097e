/*
 * Checks the IN-Motion browser that entering a session builds over an assembly from AddinFixture:
 * the active pane, its six top folders, each occurrence with its Markers folder, and a joint node
 * for each supported constraint under both occurrences it joins. Each test opens a fixture in a
 * using block, calls Enter to get the MotionSessionClass, and walks the tree with the Node, Labels
 * and Children helpers. The tests cover work features turned into markers, data saved and then
 * read back by a fresh session after Leave and RemoveMotionSessionClass, and re-entering after the
 * assembly has been edited.
 */
using System;
using System.Linq;
using Inventor;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;

namespace INMotion2009Addin.Tests
{
    public class BrowserTests
    {
        [Fact]
        public void EnteringINMotionBuildsTheBrowserOfOccurrencesMarkersAndJoints()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();

                Assert.Equal("IN-Motion", f.Assembly.Doc.BrowserPanes.ActivePane.Name);
                // Assert.Equal compares the labels as an ordered sequence, so folder order is
                // checked as well as membership.
                Assert.Equal(new[] { "Grounded", "Movable", "Motions", "Force/Torque", "Springs", "Dampers" }, Labels(f.Top));
                // Under Grounded, the Markers folder comes before the grounded occurrence Base:1.
                Assert.Equal(new[] { "Markers", "Base:1" }, Labels(Node(f.Top, "Grounded")));
                Assert.Equal(new[] { "Crank:1", "Slider:1", "Plate:1", "Roller:1", "Ball:1" }, Labels(Node(f.Top, "Movable")));
                // Every movable occurrence and Base:1 gets a Component Origin marker, and the
                // tooltip "Marker" is what marks a node as a marker.
                foreach (BrowserNode occ in Children(Node(f.Top, "Movable")).Concat(new[] { Node(f.Top, "Grounded", "Base:1") }))
                    Assert.Equal("Marker", Node(occ, "Markers", "Component Origin").BrowserNodeDefinition.ToolTipText);

                // Each row holds the joint's label under an occurrence, its expected tooltip (the
                // joint kind) and the movable occurrence that the joint ties to Base:1.
                string[][] joints =
                {
                    new[] { "Insert:1(Revolute)", "Revolute", "Crank:1" },
                    new[] { "Mate:1(Cylindrical)", "Cylindrical", "Slider:1" },
                    new[] { "Mate:2(Planar)", "Planar", "Plate:1" },
                    new[] { "Flush:1(Planar)", "Planar", "Plate:1" },
                    new[] { "Mate:3(LineInPlane)", "LineInPlane", "Roller:1" },
                    new[] { "Mate:4(Spherical)", "Spherical", "Ball:1" },
                    new[] { "Angle:1(30 deg)|(Angle)", "Angle", "Plate:1" },
                };
                foreach (string[] joint in joints)
                {
                    // The constraint name is the label up to its first parenthesis: "Angle:1(30
                    // deg)|(Angle)" gives "Angle:1" and "Insert:1(Revolute)" gives "Insert:1".
                    string constraint = joint[0].Substring(0, joint[0].IndexOf('('));
                    // Both sides of the joint carry its node and a marker named after the
                    // constraint, one under Base:1 and one under the movable occurrence.
                    foreach (BrowserNode occ in new[] { Node(f.Top, "Grounded", "Base:1"), Node(f.Top, "Movable", joint[2]) })
                    {
                        Assert.Equal(joint[1], Node(occ, joint[0]).BrowserNodeDefinition.ToolTipText);
                        Assert.Equal("Marker", Node(occ, "Markers", constraint).BrowserNodeDefinition.ToolTipText);
                    }
                }
                // Seven rows give seven ConstraintClass entries; Mate:5 gets no class and no
                // marker under Roller:1.
                Assert.Equal(joints.Length, s.ConstraintClassList.Count);
                Assert.DoesNotContain(s.ConstraintClassList, c => c.Constraint.Name == "Mate:5");
                Assert.DoesNotContain("Mate:5", Labels(Node(f.Top, "Movable", "Roller:1", "Markers")));

                // The crank stands turned 90 degrees about z at (10, 0, 0): the Insert's circle, centred at
                // (11, 0, 2) with normal z, is at (0, -1, 2) with z along z in the crank's frame.
                Matrix m = s.ConstraintClassList[0].Entity2MarkerClass.TransformationMatrixf;
                // The values are the origin from column 4, then the z axis from column 3, with
                // cells indexed (row, column) from 1. Trace: (11, 0, 2) minus the crank's (10, 0,
                // 0) is (1, 0, 2), and undoing the 90 degree turn maps (x, y) to (y, -x), which
                // gives (0, -1, 2).
                double[] expected = { 0, -1, 2, 0, 0, 1 };
                double[] actual = { m.get_Cell(1, 4), m.get_Cell(2, 4), m.get_Cell(3, 4), m.get_Cell(1, 3), m.get_Cell(2, 3), m.get_Cell(3, 3) };
                // Compared to 9 decimal places, because the trigonometry of the rotation leaves
                // rounding error.
                for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 9);
            }
        }

        [Fact]
        public void WorkFeaturesGetMarkersOfUnitAxesAndTheAssemblysWorkPointAGroundMarkerWithItsMenu()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                StandInAssembly a = f.Assembly;
                ComponentOccurrence ball = a.Place("Ball.ipt", a.Pose(0, 5, 0, 0));
                ComponentOccurrence plate = a.Place("Plate.ipt", a.Pose(0, 0, 5, 0));
                // Both work points sit at (5, 0, 0); the second belongs to the assembly itself
                // rather than to an occurrence, so its marker goes on ground.
                a.Constraints.AddMateConstraint(ball.AddWorkPoint(a.P(5, 0, 0)), a.Doc.ComponentDefinition.AddWorkPoint(a.P(5, 0, 0)), 0);
                // The face normal (1, 2, 2) has length 3, so the marker axes come out unit length
                // only if they are normalized; the plate's work plane faces the opposite way.
                a.Constraints.AddMateConstraint(a.PlaneFace(a.Doc.ComponentDefinition.Occurrences[1], a.P(0, 5, 0), a.V(1, 2, 2)),
                    plate.AddWorkPlane(a.TG.CreatePlane(a.P(0, 5, 0), a.V(-1, -2, -2))), 0);
                MotionSessionClass s = f.Enter();

                // The assembly's work point at (5, 0, 0) cm: a marker on ground, at the point.
                Matrix point = s.ConstraintClassList[1].Entity2MarkerClass.TransformationMatrixf;
                // Index 1 is the first new mate, because index 0 holds the Crank assembly's own
                // constraint.
                Assert.Equal(new[] { 5.0, 0, 0 }, new[] { point.get_Cell(1, 4), point.get_Cell(2, 4), point.get_Cell(3, 4) });
                // A ground marker's context menu has exactly these three commands, in this order.
                CommandBar menu = f.RightClick(Node(f.Top, "Grounded", "Markers", "Mate:1"));
                Assert.Equal(new[] { "Show Marker", "Show Plot", "Delete Plot" }, Commands(menu));

                // The work plane's normal is along no axis; its marker's axes stay of unit length.
                Matrix plane = s.ConstraintClassList[2].Entity2MarkerClass.TransformationMatrixf;
                // Each of columns 1 to 3 is an axis: the square root of the sum of its three
                // squared rows must be 1.
                for (int column = 1; column <= 3; column++)
                    Assert.Equal(1, Math.Sqrt(Enumerable.Range(1, 3).Sum(row => Math.Pow(plane.get_Cell(row, column), 2))), 9);
            }
        }

        [Fact]
        public void SavedSettingsMotionsAndPropertiesAreReadBackByANewSession()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                // These changes live only in memory until SaveINMotionData writes them.
                s.GravityArray = new[] { 0, 0, -9.81 };
                s.SimulationSettings.TimeEnd = 2.5;
                s.SimulationSettings.FrameInterval = 0.1;
                ConstraintClass insert = s.ConstraintClassList[0], cylindrical = s.ConstraintClassList[1];
                insert.RotationClass = new RotationClass(insert) { ConstantValue = 360, OscillationBool = false };
                // AddMotionBrowserNode files the rotation under Motions, which is the label
                // checked after reading back.
                s.AddMotionBrowserNode(insert, insert.RotationClass);
                cylindrical.LinearSpringPropertyClass = new LinearSpringPropertyClass(cylindrical) { Value = 2, FreeLength = 10 };
                s.AddDynamicPropertyBrowserNode(cylindrical, cylindrical.LinearSpringPropertyClass);
                s.SaveINMotionData();

                // Leaving and removing the session forces the next Enter to build a new session
                // from the saved data, as NotSame confirms.
                f.Leave();
                InventorButton.RemoveMotionSessionClass(s);
                MotionSessionClass read = f.Enter();

                Assert.NotSame(s, read);
                Assert.Equal(new[] { 0, 0, -9.81 }, read.GravityArray);
                Assert.Equal(2.5, read.SimulationSettings.TimeEnd);
                Assert.Equal(0.1, read.SimulationSettings.FrameInterval);
                Assert.Equal(360, read.ConstraintClassList[0].RotationClass.ConstantValue);
                Assert.Equal(2, read.ConstraintClassList[1].LinearSpringPropertyClass.Value);
                Assert.Equal(10, read.ConstraintClassList[1].LinearSpringPropertyClass.FreeLength);
                // Property nodes are labelled "constraint name:(kind)".
                Assert.Equal(new[] { "Insert:1:(Rotation)" }, Labels(Node(f.Top, "Motions")));
                Assert.Equal(new[] { "Mate:1:(Linear Spring)" }, Labels(Node(f.Top, "Springs")));
                Assert.Equal(new[] { "Markers", "Base:1" }, Labels(Node(f.Top, "Grounded")));
                // Reading back reuses the IN-Motion pane rather than adding a second one.
                Assert.Single(f.Assembly.Doc.BrowserPanes.Cast<BrowserPane>(), p => p.Name == "IN-Motion");
            }
        }

        [Fact]
        public void ReenteringFollowsTheAssemblysChangesAndLeavingBringsBackTheModelPane()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                f.Enter();
                f.Leave();
                // Leave makes the Model pane active again.
                Assert.Equal("Model", f.Assembly.Doc.BrowserPanes.ActivePane.Name);

                StandInAssembly a = f.Assembly;
                ComponentOccurrence link = a.Place("Link.ipt", a.Pose(0, 0, 40, 0));
                ComponentOccurrence b = a.Doc.ComponentDefinition.Occurrences[1];
                // b is Base:1, so the cylinder faces mate Base to the new Link as Mate:6.
                a.Constraints.AddMateConstraint(a.CylinderFace(b, a.P(0, 40, 0), a.V(0, 0, 1), 1), a.CylinderFace(link, a.P(0, 40, 0), a.V(0, 0, 1), 1), 0);
                // As the labels below show, Occurrences[3] is Slider:1, Occurrences[5] is
                // Roller:1, Constraints[6] is Mate:4 and Constraints[4] is Flush:1.
                a.Doc.ComponentDefinition.Occurrences[3].Name = "Carriage";
                a.Constraints[6].Name = "BallJoint";
                a.Doc.ComponentDefinition.Occurrences[5].Delete();
                a.Constraints[4].Delete();

                MotionSessionClass s = f.Enter();

                Assert.Equal("IN-Motion", a.Doc.BrowserPanes.ActivePane.Name);
                Assert.Equal(new[] { "Crank:1", "Carriage", "Plate:1", "Ball:1", "Link:1" }, Labels(Node(f.Top, "Movable")));
                BrowserNode baseNode = Node(f.Top, "Grounded", "Base:1");
                Assert.Equal("Cylindrical", Node(baseNode, "Mate:6(Cylindrical)").BrowserNodeDefinition.ToolTipText);
                Node(f.Top, "Movable", "Link:1", "Mate:6(Cylindrical)");
                Node(baseNode, "BallJoint");
                Assert.DoesNotContain("Flush:1(Planar)", Labels(baseNode));
                Assert.DoesNotContain("Mate:3(LineInPlane)", Labels(baseNode));
                // The list follows the assembly's constraints: the renamed one keeps its place,
                // Flush:1 and Roller's Mate:3 are gone, and Mate:6 comes last.
                Assert.Equal(new[] { "Insert:1", "Mate:1", "Mate:2", "BallJoint", "Angle:1", "Mate:6" },
                    s.ConstraintClassList.Select(c => c.ConstraintName));
            }
        }
    }
}
