/*
 * Drives the motion commands through the IN-Motion browser pane the way a user would. Each test
 * enters the environment, queues its answers on the fixture's dialog driver and chooses a command
 * from a joint's context menu. It then checks the stored rotation or translation and the labels
 * under the Motions node. It also checks the expression the solver joint receives once
 * InitializeCADSMClass has run. Expressions are compared by evaluating them at two times, so a
 * constant term drops out and only the change over the interval counts.
 */
using System;
using System.Collections.Generic;
using Inventor;
using INMotion2009;
using INMotion2009Project;
using Xunit;
using static INMotion2009Addin.Tests.AddinFixture;
using static INMotion2009Addin.Tests.DialogDriver;

namespace INMotion2009Addin.Tests
{
    public class MotionTests
    {
        /// <summary>
        /// Evaluates a solver expression with the variable time bound to the given seconds.
        /// </summary>
        public static double Eval(string expression, double time)
        {
            return CSMExpression.Evaluate(expression, new Dictionary<string, double> { { "time", time } });
        }

        /// <summary>
        /// The answer is queued before Choose because the dialog opens modally inside Choose and is
        /// answered from the driver's timer. Afterwards, zero pending answers shows that the dialog
        /// really opened and used the answer.
        /// </summary>
        internal static void SetConstantRotation(AddinFixture f, BrowserNode joint, string degreesPerSecond)
        {
            f.Dialogs.Expect<MotionCmdDlg>(d => { Type(d, "ConstantTextBox", degreesPerSecond); Pick(d, "ConstantUnitComboBox", 0); Click(d, "OKButton"); });
            f.Choose(joint, "Set Rotation");
            Assert.Equal(0, f.Dialogs.Pending);
        }

        [Fact]
        public void TheRevoluteJointsMenuOffersRotationAndZRotation()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                f.Enter();
                // Commands gives the display names in menu order, so the assertions only test
                // membership: rotation commands are on the menu and translation is not.
                IEnumerable<string> commands = Commands(f.RightClick(Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)")));
                Assert.Contains("Set Rotation", commands);
                Assert.Contains("Allow Z Rotation", commands);
                Assert.DoesNotContain("Set Translation", commands);
            }
        }

        [Fact]
        public void AConstantRotationSetThroughItsDialogRunsAtItsSpeed()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                SetConstantRotation(f, Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "360");

                // The revolute joint is entry 0 of ConstraintClassList, the same index used for
                // Joints[0] below.
                RotationClass rotation = s.ConstraintClassList[0].RotationClass;
                Assert.False(rotation.OscillationBool);
                Assert.Equal(360, rotation.ConstantValue);
                // Index 0 is the unit picked from the combo box by SetConstantRotation.
                Assert.Equal(0, rotation.ConstantValueIndex);
                // One node appears under Motions, labelled with the joint name and the motion
                // kind.
                Assert.Equal(new[] { "Insert:1:(Rotation)" }, Labels(Node(f.Top, "Motions")));

                // Called before CADSMAssembly is read, so that the solver joints are there to
                // inspect.
                s.InitializeCADSMClass();
                string expression = ((CSMRevoluteJoint)s.CADSMAssembly.Joints[0]).Rotations[0].Rotation;
                // At 360 degrees a second the angle grows 2*pi radians a second, so over 0.25 s
                // the difference is 2*pi*0.25, about 1.5708 rad, compared to 9 decimal places.
                Assert.Equal(2 * Math.PI * 0.25, Eval(expression, 0.25) - Eval(expression, 0), 9);
            }
        }

        [Fact]
        public void AnOscillatingTranslationSetThroughItsDialogFollowsItsSine()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Mechanism))
            {
                MotionSessionClass s = f.Enter();
                f.Dialogs.Expect<MotionCmdDlg>(d =>
                {
                    // With oscillation chosen, frequency, amplitude and offset are the inputs, and
                    // each unit combo box takes its first entry.
                    Check(d, "OscillationRadioButton");
                    Type(d, "FrequencyTextBox", "2");
                    Type(d, "AmplitudeTextBox", "5");
                    Pick(d, "AmplitudeUnitComboBox", 0);
                    Type(d, "OffsetTextBox", "90");
                    Pick(d, "OffsetUnitComboBox", 0);
                    Click(d, "OKButton");
                });
                f.Choose(Node(f.Top, "Movable", "Slider:1", "Mate:1(Cylindrical)"), "Set Translation");

                // The cylindrical mate is entry 1 of ConstraintClassList, matching Joints[1]
                // below.
                TranslationClass translation = s.ConstraintClassList[1].TranslationClass;
                Assert.True(translation.OscillationBool);
                // The three values are stored as typed (2, 5 and 90), not converted to radians or
                // metres.
                Assert.Equal(new[] { 2.0, 5, 90 }, new[] { translation.Frequency, translation.Amplitude, translation.Offset });
                Assert.Equal(new[] { "Mate:1:(Translation)" }, Labels(Node(f.Top, "Motions")));

                s.InitializeCADSMClass();
                string expression = ((CSMCylindricalJoint)s.CADSMAssembly.Joints[1]).Translations[0].Translation;
                // 5 mm * sin(2*pi*2*t - pi/2): -5 mm at t = 0, +5 mm at t = 0.25 s
                Assert.Equal(0.01, Eval(expression, 0.25) - Eval(expression, 0), 9);
            }
        }

        [Fact]
        public void ASpeedThatIsNotANumberIsRefusedAndNothingChanges()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                // Two answers are queued. The first types a non-number and presses OK, which
                // raises a message box that the driver records. The dialog is still open after
                // that, so the second answer cancels it.
                f.Dialogs.Expect<MotionCmdDlg>(d => { Type(d, "ConstantTextBox", "fast"); Click(d, "OKButton"); });
                f.Dialogs.Expect<MotionCmdDlg>(d => Click(d, "CancelButton"));
                f.Choose(Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "Set Rotation");

                // Exactly one message, the refusal, was recorded, and neither a rotation class nor
                // a Motions node was made.
                Assert.Single(f.Dialogs.Take());
                Assert.Null(s.ConstraintClassList[0].RotationClass);
                Assert.Empty(Children(Node(f.Top, "Motions")));
            }
        }

        [Fact]
        public void DeletingAMotionRemovesItsNodeAndClass()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                SetConstantRotation(f, Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "90");
                // The Insert:1:(Rotation) node exists only because SetConstantRotation added it
                // just before.
                f.Choose(Node(f.Top, "Motions", "Insert:1:(Rotation)"), "Delete Motion");

                Assert.Null(s.ConstraintClassList[0].RotationClass);
                Assert.Empty(Children(Node(f.Top, "Motions")));
            }
        }

        [Fact]
        public void AllowingZRotationGivesTheSolverJointItsZRotation()
        {
            using (AddinFixture f = new AddinFixture(StandInAssembly.Crank))
            {
                MotionSessionClass s = f.Enter();
                f.Choose(Node(f.Top, "Movable", "Arm:1", "Insert:1(Revolute)"), "Allow Z Rotation");

                // This command confirms with a message box rather than a dialog, so no answer is
                // queued; the message names the joint.
                Assert.Contains("allowed on Insert:1(Revolute)", Assert.Single(f.Dialogs.Take()));
                Assert.True(s.ConstraintClassList[0].AllowZRotation);
                s.InitializeCADSMClass();
                Assert.Contains(":AllowZRotationI", Assert.Single(((CSMRevoluteJoint)s.CADSMAssembly.Joints[0]).ZRotations).MarkerI);
            }
        }
    }
}
