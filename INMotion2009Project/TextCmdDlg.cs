/*
 * Builds a resizable, read-only text window with an OK button, sized by the caller and centred on
 * its parent.
 */
using System.Drawing;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //A plain read-only text with an OK button: the help and the About box.
    public class TextCmdDlg : Form
    {
        public TextCmdDlg(string _title, string _text, Size _size)
        {
            this.Text = _title;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = _size;
            TextBox _textBox = new TextBox();
            _textBox.Name = "TextTextBox";
            _textBox.Multiline = true;
            _textBox.ReadOnly = true;
            _textBox.ScrollBars = ScrollBars.Vertical;
            _textBox.Dock = DockStyle.Fill;
            _textBox.Text = _text;
            Button _okButton = new Button();
            _okButton.Name = "OKButton";
            _okButton.Text = "OK";
            _okButton.Dock = DockStyle.Bottom;
            _okButton.DialogResult = DialogResult.OK;
            // The text box is added before the bottom-docked button, so the button is docked first
            // and the text fills the space above it.
            this.Controls.Add(_textBox);
            this.Controls.Add(_okButton);
            this.AcceptButton = _okButton;
            // Enter and Escape both press OK, so the dialog closes with DialogResult.OK either
            // way.
            this.CancelButton = _okButton;
        }
    }
}
