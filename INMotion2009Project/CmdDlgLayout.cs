/*
 * Builds the add-in's dialogs in code instead of with a designer. CreateTable sets up a fixed-size
 * dialog that sizes itself to its contents and puts a three-column TableLayoutPanel on it. AddRow,
 * AddWideRow and AddOkCancel each place their controls at the table's current RowCount and then
 * add one to it, so a dialog's rows appear in the order of these calls. The dialogs here call
 * AddOkCancel last, which puts OK and Cancel at the bottom. RefuseInput is the warning that OK
 * handlers show before they return with the dialog still open.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //Plain layout of the add-in's dialogs: labelled rows of fields with their units, then OK and Cancel.
    internal static class CmdDlgLayout
    {
        internal static TableLayoutPanel CreateTable(Form _form, string _title)
        {
            _form.Text = _title;
            _form.FormBorderStyle = FormBorderStyle.FixedDialog;
            _form.MaximizeBox = false;
            _form.MinimizeBox = false;
            _form.StartPosition = FormStartPosition.CenterParent;
            _form.AutoSize = true;
            _form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TableLayoutPanel _table = new TableLayoutPanel();
            // The columns are label, value field and unit choice.
            _table.ColumnCount = 3;
            _table.AutoSize = true;
            _table.Padding = new Padding(8);
            _form.Controls.Add(_table);
            return _table;
        }

        //A row: its label, a text box named <_name>TextBox and, with units, a combo box named <_name>UnitComboBox.
        internal static TextBox AddRow(TableLayoutPanel _table, string _name, string _label, double _value, string[] _units, int _unitIndex, out ComboBox _unitComboBox)
        {
            Label _rowLabel = new Label();
            _rowLabel.Text = _label;
            _rowLabel.AutoSize = true;
            _rowLabel.Anchor = AnchorStyles.Left;
            _table.Controls.Add(_rowLabel);
            TextBox _textBox = new TextBox();
            _textBox.Name = _name + "TextBox";
            // The number is written in the current culture, the same culture the dialogs use later
            // when they call double.Parse on this text.
            _textBox.Text = _value.ToString();
            _table.Controls.Add(_textBox);
            // The out parameter must be set on every path, so it is null when there are no units.
            _unitComboBox = null;
            if (_units != null)
            {
                _unitComboBox = new ComboBox();
                _unitComboBox.Name = _name + "UnitComboBox";
                _unitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                _unitComboBox.Items.AddRange(_units);
                // The index must fall within the unit list, for example 0 or 1 for a two-unit
                // list; WinForms throws for any other value.
                _unitComboBox.SelectedIndex = _unitIndex;
                _table.Controls.Add(_unitComboBox);
            }
            // RowCount is read before it is increased. A new table starts at 0, so the first row
            // goes in row 0 and RowCount becomes 1.
            _table.SetCellPosition(_rowLabel, new TableLayoutPanelCellPosition(0, _table.RowCount));
            _table.SetCellPosition(_textBox, new TableLayoutPanelCellPosition(1, _table.RowCount));
            if (_unitComboBox != null)
            {
                _table.SetCellPosition(_unitComboBox, new TableLayoutPanelCellPosition(2, _table.RowCount));
            }
            _table.RowCount++;
            return _textBox;
        }

        internal static TextBox AddRow(TableLayoutPanel _table, string _name, string _label, double _value)
        {
            ComboBox _unitComboBox;
            // This overload is for rows without units, and it discards the empty unit box.
            return AddRow(_table, _name, _label, _value, null, 0, out _unitComboBox);
        }

        //A control across the row, such as a check box or a radio button.
        internal static void AddWideRow(TableLayoutPanel _table, Control _control)
        {
            _control.AutoSize = true;
            _table.Controls.Add(_control);
            _table.SetCellPosition(_control, new TableLayoutPanelCellPosition(0, _table.RowCount));
            // The span covers all three columns, so a wide label or check box does not widen the
            // value column.
            _table.SetColumnSpan(_control, 3);
            _table.RowCount++;
        }

        //OK (named OKButton) runs _onOk, which closes the dialog when its input is accepted; Cancel closes it.
        internal static void AddOkCancel(Form _form, TableLayoutPanel _table, EventHandler _onOk)
        {
            Button _okButton = new Button();
            _okButton.Name = "OKButton";
            _okButton.Text = "OK";
            // OK has no DialogResult of its own, so clicking it does not close the dialog; _onOk
            // decides whether to set DialogResult and close.
            _okButton.Click += _onOk;
            Button _cancelButton = new Button();
            _cancelButton.Name = "CancelButton";
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;
            _table.Controls.Add(_okButton);
            _table.Controls.Add(_cancelButton);
            _table.SetCellPosition(_okButton, new TableLayoutPanelCellPosition(1, _table.RowCount));
            _table.SetCellPosition(_cancelButton, new TableLayoutPanelCellPosition(2, _table.RowCount));
            _table.RowCount++;
            // Enter clicks OK and Esc clicks Cancel.
            _form.AcceptButton = _okButton;
            _form.CancelButton = _cancelButton;
        }

        internal static void RefuseInput(string _message)
        {
            MessageBox.Show(_message, "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
