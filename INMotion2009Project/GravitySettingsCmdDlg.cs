/*
 * Edits the session's three gravity components. The constructor makes one row per axis from
 * GravityArray. OK checks all three fields before it parses any of them, then assigns a new array
 * back to GravityArray as a whole.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //The session's gravity, X, Y and Z in m/s^2.
    public class GravitySettingsCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        /// <summary>
        /// The boxes follow GravityArray's order, 0 = X, 1 = Y, 2 = Z.
        /// </summary>
        private TextBox[] m_gravityTextBoxes = new TextBox[3];

        public GravitySettingsCmdDlg(MotionSessionClass _motionSessionClass)
        {
            m_motionSessionClass = _motionSessionClass;
            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, "Gravity");
            string[] _axes = { "X", "Y", "Z" };
            for (int i = 0; i < 3; i++)
            {
                m_gravityTextBoxes[i] = CmdDlgLayout.AddRow(_table, "Gravity" + _axes[i], "Gravity " + _axes[i] + " (m/s^2)", _motionSessionClass.GravityArray[i]);
            }
            CmdDlgLayout.AddOkCancel(this, _table, new EventHandler(m_okButton_Click));
        }

        private void m_okButton_Click(object sender, EventArgs e)
        {
            // One bad field refuses the whole input before anything is written, so gravity is
            // never partly updated.
            foreach (TextBox _textBox in m_gravityTextBoxes)
            {
                if (!InventorButton.ValidateFloatInput(_textBox.Text))
                {
                    CmdDlgLayout.RefuseInput("Please enter a number for each component of gravity.");
                    return;
                }
            }
            double[] _gravityArray = new double[3];
            for (int i = 0; i < 3; i++)
            {
                _gravityArray[i] = double.Parse(m_gravityTextBoxes[i].Text);
            }
            // A new array replaces the old reference instead of the old elements being edited in
            // place.
            m_motionSessionClass.GravityArray = _gravityArray;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
