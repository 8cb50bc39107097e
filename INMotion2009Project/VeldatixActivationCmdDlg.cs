/*
 * Builds the licence prompt in one of two forms, chosen by expired. It reports the user's choice
 * only through DialogResult: Yes or No during a trial, OK or Cancel once expired, so the caller
 * can tell the forms apart from the result alone.
 */
using System.Drawing;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //The licence check's dialog: in a trial, the trials and days left with Activate (Yes) or Continue Trial (No);
    //once expired, Activate (OK) or Cancel (Cancel).
    public class VeldatixActivationCmdDlg : Form
    {
        public VeldatixActivationCmdDlg(short trialsLeft, short timeLeft, bool expired)
        {
            this.Text = "IN-Motion 2009 Activation";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(380, 130);

            Label _messageLabel = new Label();
            _messageLabel.Name = "MessageLabel";
            _messageLabel.Dock = DockStyle.Fill;
            _messageLabel.Padding = new Padding(10);
            if (expired)
            {
                _messageLabel.Text = "The trial of IN-Motion 2009 has expired. Activate IN-Motion to go on using it.";
            }
            else
            {
                // trialsLeft and timeLeft are shown as passed; for example, 3 and 12 give "3
                // trials and 12 days are left". Neither is read when expired is true.
                _messageLabel.Text = "This is a trial of IN-Motion 2009: " + trialsLeft + " trials and " + timeLeft + " days are left. Activate IN-Motion now, or continue the trial.";
            }

            FlowLayoutPanel _buttons = new FlowLayoutPanel();
            _buttons.Dock = DockStyle.Bottom;
            // With right-to-left flow the first button added sits at the far right, so Activate
            // appears to the left of the other button.
            _buttons.FlowDirection = FlowDirection.RightToLeft;
            _buttons.AutoSize = true;
            Button _otherButton = new Button();
            _otherButton.AutoSize = true;
            Button _activateButton = new Button();
            _activateButton.Name = "ActivateButton";
            _activateButton.Text = "Activate";
            if (expired)
            {
                _activateButton.DialogResult = DialogResult.OK;
                _otherButton.Name = "CancelButton";
                _otherButton.Text = "Cancel";
                _otherButton.DialogResult = DialogResult.Cancel;
            }
            else
            {
                _activateButton.DialogResult = DialogResult.Yes;
                _otherButton.Name = "ContinueTrialButton";
                _otherButton.Text = "Continue Trial";
                _otherButton.DialogResult = DialogResult.No;
            }
            _buttons.Controls.Add(_otherButton);
            _buttons.Controls.Add(_activateButton);
            // The label is added before the bottom-docked button panel, so the panel is docked
            // first and the label fills the space above it.
            this.Controls.Add(_messageLabel);
            this.Controls.Add(_buttons);
            // Enter presses Activate and Escape presses the other button, so Escape yields No
            // during a trial and Cancel once expired.
            this.AcceptButton = _activateButton;
            this.CancelButton = _otherButton;
        }
    }
}
