/*
 * Edits a joint's rotation or translation, a MotionClass kept on ConstraintClass and chosen by
 * _isRotation. The constructor fills the fields from the existing motion. When there is none, it
 * uses a new RotationClass or TranslationClass only for its default values and does not store it.
 * OK validates the four numbers, creates and stores the motion and its browser node only when the
 * joint still has none, then writes every field, including those of the mode that is not chosen.
 * Both radio buttons sit in the same table, so WinForms groups them and checking one clears the
 * other.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //The rotation or translation of a joint: a constant speed, or an oscillation.
    public class MotionCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        private ConstraintClass m_constraintClass;
        private bool m_isRotation;
        private RadioButton m_constantRadioButton;
        private RadioButton m_oscillationRadioButton;
        private TextBox m_constantTextBox;
        private ComboBox m_constantUnitComboBox;
        private TextBox m_frequencyTextBox;
        private TextBox m_amplitudeTextBox;
        private ComboBox m_amplitudeUnitComboBox;
        private TextBox m_offsetTextBox;
        private ComboBox m_offsetUnitComboBox;

        public MotionCmdDlg(MotionSessionClass _motionSessionClass, ConstraintClass _constraintClass, bool _isRotation)
        {
            m_motionSessionClass = _motionSessionClass;
            m_constraintClass = _constraintClass;
            m_isRotation = _isRotation;

            // The cast gives both branches of the conditional the common type MotionClass.
            MotionClass _motionClass = _isRotation ? (MotionClass)_constraintClass.RotationClass : _constraintClass.TranslationClass;
            if (_motionClass == null)
            {
                // This instance supplies defaults for the fields and is dropped when the dialog
                // closes; the OK handler builds the one that is kept.
                _motionClass = _isRotation ? (MotionClass)new RotationClass(_constraintClass) : new TranslationClass(_constraintClass);
            }
            // The stored ConstantValueIndex and AmplitudeUnitIndex are positions in these lists,
            // so their order must stay the same.
            string[] _speedUnits = _isRotation ? new string[] { "deg/s", "rpm" } : new string[] { "mm/s", "in/s" };
            string[] _amplitudeUnits = _isRotation ? new string[] { "deg", "rad" } : new string[] { "mm", "in" };

            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, (_isRotation ? "Set Rotation: " : "Set Translation: ") + _constraintClass.JointName);
            m_constantRadioButton = new RadioButton();
            m_constantRadioButton.Name = "ConstantRadioButton";
            m_constantRadioButton.Text = "Constant";
            m_constantRadioButton.Checked = !_motionClass.OscillationBool;
            CmdDlgLayout.AddWideRow(_table, m_constantRadioButton);
            m_constantTextBox = CmdDlgLayout.AddRow(_table, "Constant", "Speed", _motionClass.ConstantValue, _speedUnits, _motionClass.ConstantValueIndex, out m_constantUnitComboBox);
            m_oscillationRadioButton = new RadioButton();
            m_oscillationRadioButton.Name = "OscillationRadioButton";
            m_oscillationRadioButton.Text = "Oscillation";
            m_oscillationRadioButton.Checked = _motionClass.OscillationBool;
            CmdDlgLayout.AddWideRow(_table, m_oscillationRadioButton);
            m_frequencyTextBox = CmdDlgLayout.AddRow(_table, "Frequency", "Frequency (Hz)", _motionClass.Frequency);
            m_amplitudeTextBox = CmdDlgLayout.AddRow(_table, "Amplitude", "Amplitude", _motionClass.Amplitude, _amplitudeUnits, _motionClass.AmplitudeUnitIndex, out m_amplitudeUnitComboBox);
            // The phase offset is an angle even for a translation, so its units are always deg and
            // rad.
            m_offsetTextBox = CmdDlgLayout.AddRow(_table, "Offset", "Phase offset", _motionClass.Offset, new string[] { "deg", "rad" }, _motionClass.OffsetUnitIndex, out m_offsetUnitComboBox);
            CmdDlgLayout.AddOkCancel(this, _table, new EventHandler(m_okButton_Click));
        }

        private void m_okButton_Click(object sender, EventArgs e)
        {
            // Speed, amplitude and offset may take any sign; only the frequency must not be
            // negative.
            if (!InventorButton.ValidateFloatInput(m_constantTextBox.Text) || !InventorButton.ValidateNonNegativeFloatInput(m_frequencyTextBox.Text)
                || !InventorButton.ValidateFloatInput(m_amplitudeTextBox.Text) || !InventorButton.ValidateFloatInput(m_offsetTextBox.Text))
            {
                CmdDlgLayout.RefuseInput("Please enter a number in each field; the frequency cannot be negative.");
                return;
            }

            // The motion is read again because the constructor's default was never stored.
            MotionClass _motionClass = m_isRotation ? (MotionClass)m_constraintClass.RotationClass : m_constraintClass.TranslationClass;
            if (_motionClass == null)
            {
                if (m_isRotation)
                {
                    m_constraintClass.RotationClass = new RotationClass(m_constraintClass);
                    _motionClass = m_constraintClass.RotationClass;
                }
                else
                {
                    m_constraintClass.TranslationClass = new TranslationClass(m_constraintClass);
                    _motionClass = m_constraintClass.TranslationClass;
                }
                // A browser node is added only for a newly created motion, so editing an existing
                // one again does not add a second node.
                m_motionSessionClass.AddMotionBrowserNode(m_constraintClass, _motionClass);
            }
            // Both radio buttons start from OscillationBool, so one of them is checked, and
            // Constant means OscillationBool is false.
            _motionClass.OscillationBool = m_oscillationRadioButton.Checked;
            _motionClass.ConstantValue = double.Parse(m_constantTextBox.Text);
            _motionClass.ConstantValueIndex = m_constantUnitComboBox.SelectedIndex;
            _motionClass.Frequency = double.Parse(m_frequencyTextBox.Text);
            _motionClass.Amplitude = double.Parse(m_amplitudeTextBox.Text);
            _motionClass.AmplitudeUnitIndex = m_amplitudeUnitComboBox.SelectedIndex;
            _motionClass.Offset = double.Parse(m_offsetTextBox.Text);
            _motionClass.OffsetUnitIndex = m_offsetUnitComboBox.SelectedIndex;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
