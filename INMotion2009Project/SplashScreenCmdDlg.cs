/*
 * A fixed, centred window that shows the add-in's version and a progress line while the motion
 * browser is built.
 */
using System.Drawing;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //Shown while the IN-Motion browser is built.
    public class SplashScreenCmdDlg : Form
    {
        public SplashScreenCmdDlg()
        {
            this.Text = "IN-Motion";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Without a control box the user cannot close it, so whoever shows it must close it.
            this.ControlBox = false;
            this.ClientSize = new Size(300, 80);
            Label _label = new Label();
            _label.Text = "IN-Motion " + InventorButton.GetINMotionVersion() + "\nBuilding the motion browser...";
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(_label);
        }
    }
}
