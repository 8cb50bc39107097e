/*
 * Edits the marker settings held on MotionSessionClass: length, thickness, highlighting on hover
 * and the highlight duration. OK requires a positive number in each of the three text fields. It
 * then writes all four settings before calling RefreshMarkerSize and UpdateMarkerHighlightTimer,
 * so both calls work with the new values.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //The markers' length and thickness, and their highlight when the pointer rests on a node.
    public class MarkerSizeCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        private TextBox m_lengthTextBox;
        private TextBox m_thicknessTextBox;
        private CheckBox m_highlightCheckBox;
        private TextBox m_durationTextBox;

        public MarkerSizeCmdDlg(MotionSessionClass _motionSessionClass)
        {
            m_motionSessionClass = _motionSessionClass;
            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, "Marker Size");
            m_lengthTextBox = CmdDlgLayout.AddRow(_table, "Length", "Marker length (cm)", _motionSessionClass.MarkerLength);
            m_thicknessTextBox = CmdDlgLayout.AddRow(_table, "Thickness", "Marker thickness", _motionSessionClass.MarkerThickness);
            m_highlightCheckBox = new CheckBox();
            m_highlightCheckBox.Name = "HighlightCheckBox";
            m_highlightCheckBox.Text = "Highlight markers on hover";
            m_highlightCheckBox.Checked = _motionSessionClass.HighlightMarkerOnHover;
            CmdDlgLayout.AddWideRow(_table, m_highlightCheckBox);
            // The duration row stays editable and is still validated when the check box is
            // cleared.
            m_durationTextBox = CmdDlgLayout.AddRow(_table, "Duration", "Highlight duration (s)", _motionSessionClass.HighlightMarkerOnHoverDuration);
            CmdDlgLayout.AddOkCancel(this, _table, new EventHandler(m_okButton_Click));
        }

        private void m_okButton_Click(object sender, EventArgs e)
        {
            if (!InventorButton.ValidatePositiveFloatInput(m_lengthTextBox.Text) || !InventorButton.ValidatePositiveFloatInput(m_thicknessTextBox.Text)
                || !InventorButton.ValidatePositiveFloatInput(m_durationTextBox.Text))
            {
                CmdDlgLayout.RefuseInput("Please enter a positive number in each field.");
                return;
            }
            m_motionSessionClass.MarkerLength = double.Parse(m_lengthTextBox.Text);
            // Thickness is stored as a whole number of at least 1. For example, 0.3 passes the
            // positive check but rounds to 0 and is raised to 1, and 2.5 rounds to 2 because
            // Math.Round rounds halves to even.
            m_motionSessionClass.MarkerThickness = Math.Max(1, (int)Math.Round(double.Parse(m_thicknessTextBox.Text)));
            m_motionSessionClass.HighlightMarkerOnHover = m_highlightCheckBox.Checked;
            m_motionSessionClass.HighlightMarkerOnHoverDuration = double.Parse(m_durationTextBox.Text);
            // This runs after the length and thickness are stored, so the markers are redrawn with
            // them.
            m_motionSessionClass.RefreshMarkerSize();
            m_motionSessionClass.UpdateMarkerHighlightTimer();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
