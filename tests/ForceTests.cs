/*
 * Adds, edits and deletes forces, torques, springs and dampers on a joint through the
 * DynamicPropertyCmdDlg that each node's context commands open. AddProperty queues a handler that
 * types the value, picks the unit index, fills the spring offset if one is given, and clicks OK;
 * it then chooses the command and asserts that no handler is left. The tests check the folder each
 * property is filed under, the values stored on the ConstraintClass, the SI equation handed to the
 * solver, deletion, and the refusal of an empty value.
 */
using System.Linq;
using INMotion2009;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;
using static INMotion2009Addin.Tests.DialogDriver;

namespace INMotion2009Addin.Tests
{
    public class ForceTests
    {
        private static void AddProperty(AddinFixture f, Inventor.BrowserNode node, string command, string value, int unit, string springOffset = null)
        {
            f.Dialogs.Expect<DynamicPropertyCmdDlg>(d =>
            {
                Type(d, "ValueTextBox", value);
                Pick(d, "ValueUnitComboBox", unit);
                if (springOffset != null) Type(d, "SpringOffsetTextBox", springOffset);
                Click(d, "OKButton");
            });
            f.Choose(node, command);
            // Zero pending shows that the dialog opened and used up the handler.
            Assert.Equal(0, f.Dialogs.Pending);
        }

        /// <summary>
        /// The cylindrical joint between Base:1 and Slider:1, which is ConstraintClassList[1].
        /// </summary>
        private static Inventor.BrowserNode Cylindrical(AddinFixture f) { return Node(f.Top, "Movable", "Slider:1", "Mate:1(Cylindrical)"); }

        [Fact]
        public void EachKindAddedThroughItsButtonIsFiledUnderItsFolderWithItsValues()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                // Each row gives the kind used in the command and the label, its folder, and the
                // spring offset; only springs pass an offset.
                string[][] kinds =
                {
                    new[] { "Force", "Force/Torque", null }, new[] { "Torque", "Force/Torque", null },
                    new[] { "Linear Spring", "Springs", "4" }, new[] { "Rotary Spring", "Springs", "5" },
                    new[] { "Linear Damper", "Dampers", null }, new[] { "Rotary Damper", "Dampers", null },
                };
                foreach (string[] kind in kinds)
                {
                    AddProperty(f, Cylindrical(f), "Add " + kind[0], "3", 1, kind[2]);
                    Node(f.Top, kind[1], "Mate:1:(" + kind[0] + ")");
                }

                ConstraintClass c = s.ConstraintClassList[1];
                DynamicPropertyClass[] added = { c.ForcePropertyClass, c.TorquePropertyClass, c.LinearSpringPropertyClass, c.RotarySpringPropertyClass, c.LinearDamperPropertyClass, c.RotaryDamperPropertyClass };
                Assert.All(added, p => { Assert.Equal(3, p.Value); Assert.Equal(1, p.ValueUnitIndex); });
                // The offset box fills FreeLength on a linear spring and InitialAngle on a rotary
                // spring.
                Assert.Equal(4, c.LinearSpringPropertyClass.FreeLength);
                Assert.Equal(5, c.RotarySpringPropertyClass.InitialAngle);
                // GetNodeIdentifier returns the kind text that appears in the node labels.
                Assert.Equal(new[] { "Force", "Torque", "Linear Spring", "Rotary Spring", "Linear Damper", "Rotary Damper" }, added.Select(p => p.GetNodeIdentifier()));
            }
        }

        [Fact]
        public void ASpringEditedOnItsNodeGivesTheSolverItsSIEquation()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                AddProperty(f, Cylindrical(f), "Add Linear Spring", "1", 0, "5");
                string shown = null;
                // Choosing Add Linear Spring on the spring's own node reopens the dialog showing
                // the current value, "1", and the new value 2 with offset 10 replaces it without
                // adding a node.
                f.Dialogs.Expect<DynamicPropertyCmdDlg>(d => { shown = Find<System.Windows.Forms.TextBox>(d, "ValueTextBox").Text; Type(d, "ValueTextBox", "2"); Type(d, "SpringOffsetTextBox", "10"); Click(d, "OKButton"); });
                f.Choose(Node(f.Top, "Springs", "Mate:1:(Linear Spring)"), "Add Linear Spring");

                Assert.Equal("1", shown);
                Assert.Single(Children(Node(f.Top, "Springs")));
                // InitializeCADSMClass builds the solver assembly from the session, and that
                // assembly is where the spring's equation is read.
                s.InitializeCADSMClass();
                CSMForceTorqueGeneral spring = s.CADSMAssembly.ForceTorques.Single();
                Assert.Equal("Mate:1 (LinearSpring)", spring.Name);
                // Worked: stiffness 2 becomes 2000 and offset 10 becomes 0.01, each scaled by 1000
                // into SI.
                Assert.Equal("-2000*(DZ-0.01)", spring.ForcezOnI);
            }
        }

        [Fact]
        public void DeletingAPropertyRemovesItsNodeAndClass()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                AddProperty(f, Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "Add Torque", "7", 0);
                // Delete Property is chosen on the property's node under its folder.
                f.Choose(Node(f.Top, "Force/Torque", "Insert:1:(Torque)"), "Delete Property");

                Assert.Null(s.ConstraintClassList[0].TorquePropertyClass);
                Assert.Empty(Children(Node(f.Top, "Force/Torque")));
            }
        }

        [Fact]
        public void AnEmptyValueIsRefusedAndNothingIsAdded()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                // The first handler submits an empty value and the refusal is a dialog that Take
                // collects; the second handler then cancels, so nothing is added.
                f.Dialogs.Expect<DynamicPropertyCmdDlg>(d => { Type(d, "ValueTextBox", ""); Click(d, "OKButton"); });
                f.Dialogs.Expect<DynamicPropertyCmdDlg>(d => Click(d, "CancelButton"));
                f.Choose(Cylindrical(f), "Add Force");

                Assert.Single(f.Dialogs.Take());
                Assert.Null(s.ConstraintClassList[1].ForcePropertyClass);
                Assert.Empty(Children(Node(f.Top, "Force/Torque")));
            }
        }
    }
}
