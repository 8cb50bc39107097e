/*
 * Edits one of six dynamic properties of a joint's ConstraintClass. The identifier string selects
 * the property, its label and its units. The constructor fills the fields from an existing
 * property, or from zero and the first unit when there is none. The OK handler validates the
 * fields first and only then creates the property if it is missing. AddDynamicPropertyClass
 * creates it and adds its browser node. The handler then writes the value, the unit index and any
 * spring offset back. The switches all match on the same identifier strings; an identifier none of
 * them lists falls to the rotary damper slot.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //The force, torque, spring or damper of a joint: its value with its unit, and a spring's free length or initial angle.
    public class DynamicPropertyCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        private ConstraintClass m_constraintClass;
        private string m_identifier;
        private TextBox m_valueTextBox;
        private ComboBox m_valueUnitComboBox;
        private TextBox m_springOffsetTextBox;

        //_identifier: the node identifier of the property, "Force", "Torque", "Linear Spring", ...
        public DynamicPropertyCmdDlg(MotionSessionClass _motionSessionClass, ConstraintClass _constraintClass, string _identifier)
        {
            m_motionSessionClass = _motionSessionClass;
            m_constraintClass = _constraintClass;
            m_identifier = _identifier;

            // This is null when the joint has no property of this kind yet.
            DynamicPropertyClass _dynPropertyClass = GetDynamicPropertyClass();
            double _value = 0.0;
            int _unitIndex = 0;
            double _springOffset = 0.0;
            if (_dynPropertyClass != null)
            {
                _value = _dynPropertyClass.Value;
                _unitIndex = _dynPropertyClass.ValueUnitIndex;
                // Only the two spring types carry a second value, so only they fill the offset
                // field.
                if (_dynPropertyClass is LinearSpringPropertyClass)
                {
                    _springOffset = ((LinearSpringPropertyClass)_dynPropertyClass).FreeLength;
                }
                else if (_dynPropertyClass is RotarySpringPropertyClass)
                {
                    _springOffset = ((RotarySpringPropertyClass)_dynPropertyClass).InitialAngle;
                }
            }

            // A spring's single unit index covers both of its fields. "N/mm, mm" means stiffness
            // in N/mm and free length in mm, and index 1 of the rotary spring pairs lbf*in/rad
            // with rad.
            string[] _units = null;
            string _label = "Value";
            switch (m_identifier)
            {
                case "Force": _units = new string[] { "N", "lbf" }; _label = "Force"; break;
                case "Torque": _units = new string[] { "N*mm", "lbf*in" }; _label = "Torque"; break;
                case "Linear Spring": _units = new string[] { "N/mm, mm", "lbf/in, in" }; _label = "Stiffness"; break;
                case "Linear Damper": _units = new string[] { "N*s/mm", "lbf*s/in" }; _label = "Damping"; break;
                case "Rotary Spring": _units = new string[] { "N*mm/deg, deg", "lbf*in/rad, rad" }; _label = "Stiffness"; break;
                case "Rotary Damper": _units = new string[] { "N*mm*s/deg", "lbf*in*s/rad" }; _label = "Damping"; break;
            }
            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, "Add " + m_identifier + ": " + _constraintClass.JointName);
            m_valueTextBox = CmdDlgLayout.AddRow(_table, "Value", _label, _value, _units, _unitIndex, out m_valueUnitComboBox);
            // Other identifiers get no offset row, so m_springOffsetTextBox stays null; the OK
            // handler tests for that.
            if (m_identifier == "Linear Spring")
            {
                m_springOffsetTextBox = CmdDlgLayout.AddRow(_table, "SpringOffset", "Free length", _springOffset);
            }
            else if (m_identifier == "Rotary Spring")
            {
                m_springOffsetTextBox = CmdDlgLayout.AddRow(_table, "SpringOffset", "Initial angle", _springOffset);
            }
            CmdDlgLayout.AddOkCancel(this, _table, new EventHandler(m_okButton_Click));
        }

        /// <summary>
        /// Maps the identifier to the matching property slot of the constraint and returns the
        /// slot's content, which may be null.
        /// </summary>
        private DynamicPropertyClass GetDynamicPropertyClass()
        {
            switch (m_identifier)
            {
                case "Force": return m_constraintClass.ForcePropertyClass;
                case "Torque": return m_constraintClass.TorquePropertyClass;
                case "Linear Spring": return m_constraintClass.LinearSpringPropertyClass;
                case "Linear Damper": return m_constraintClass.LinearDamperPropertyClass;
                case "Rotary Spring": return m_constraintClass.RotarySpringPropertyClass;
                default: return m_constraintClass.RotaryDamperPropertyClass;
            }
        }

        /// <summary>
        /// Called only when the slot is empty. It stores a new instance built on the constraint,
        /// reads it back through GetDynamicPropertyClass so the returned object is the stored one,
        /// and adds its browser node under the joint.
        /// </summary>
        private DynamicPropertyClass AddDynamicPropertyClass()
        {
            switch (m_identifier)
            {
                case "Force": m_constraintClass.ForcePropertyClass = new ForcePropertyClass(m_constraintClass); break;
                case "Torque": m_constraintClass.TorquePropertyClass = new TorquePropertyClass(m_constraintClass); break;
                case "Linear Spring": m_constraintClass.LinearSpringPropertyClass = new LinearSpringPropertyClass(m_constraintClass); break;
                case "Linear Damper": m_constraintClass.LinearDamperPropertyClass = new LinearDamperPropertyClass(m_constraintClass); break;
                case "Rotary Spring": m_constraintClass.RotarySpringPropertyClass = new RotarySpringPropertyClass(m_constraintClass); break;
                default: m_constraintClass.RotaryDamperPropertyClass = new RotaryDamperPropertyClass(m_constraintClass); break;
            }
            DynamicPropertyClass _dynPropertyClass = GetDynamicPropertyClass();
            m_motionSessionClass.AddDynamicPropertyBrowserNode(m_constraintClass, _dynPropertyClass);
            return _dynPropertyClass;
        }

        private void m_okButton_Click(object sender, EventArgs e)
        {
            //Forces and torques take either sign; stiffness, damping and free length do not.
            bool _signed = m_identifier == "Force" || m_identifier == "Torque";
            bool _validValue = _signed ? InventorButton.ValidateFloatInput(m_valueTextBox.Text) : InventorButton.ValidateNonNegativeFloatInput(m_valueTextBox.Text);
            // A linear spring's free length must not be negative, while a rotary spring's initial
            // angle may take any sign. With no offset row this check passes.
            bool _validOffset = m_springOffsetTextBox == null
                || (m_identifier == "Linear Spring" ? InventorButton.ValidateNonNegativeFloatInput(m_springOffsetTextBox.Text) : InventorButton.ValidateFloatInput(m_springOffsetTextBox.Text));
            // A refusal changes nothing and leaves the dialog open for correction.
            if (!_validValue || !_validOffset)
            {
                CmdDlgLayout.RefuseInput("Please enter a number in each field; stiffness, damping and free length cannot be negative.");
                return;
            }

            // The property and its browser node are created only after validation passes, so
            // refused input or Cancel never adds a node.
            DynamicPropertyClass _dynPropertyClass = GetDynamicPropertyClass();
            if (_dynPropertyClass == null)
            {
                _dynPropertyClass = AddDynamicPropertyClass();
            }
            // The text has already passed the validators above, so it is parsed here without a
            // try.
            _dynPropertyClass.Value = double.Parse(m_valueTextBox.Text);
            _dynPropertyClass.ValueUnitIndex = m_valueUnitComboBox.SelectedIndex;
            if (_dynPropertyClass is LinearSpringPropertyClass)
            {
                ((LinearSpringPropertyClass)_dynPropertyClass).FreeLength = double.Parse(m_springOffsetTextBox.Text);
            }
            else if (_dynPropertyClass is RotarySpringPropertyClass)
            {
                ((RotarySpringPropertyClass)_dynPropertyClass).InitialAngle = double.Parse(m_springOffsetTextBox.Text);
            }

            // Setting DialogResult to OK lets the code that showed the dialog tell acceptance
            // apart from Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
