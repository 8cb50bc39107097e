/*
 * A dialog with one check box that turns a marker's trace on or off; the change reaches the marker
 * only when OK is pressed.
 */
using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //Turns a marker's trace on or off; the trace fills during playback.
    public class TraceSettingsCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        private MarkerClass m_markerClass;
        private CheckBox m_traceCheckBox;

        public TraceSettingsCmdDlg(MotionSessionClass _motionSessionClass, MarkerClass _markerClass)
        {
            m_motionSessionClass = _motionSessionClass;
            m_markerClass = _markerClass;
            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, "Trace Settings: " + _markerClass.BrowserNode.BrowserNodeDefinition.Label);
            m_traceCheckBox = new CheckBox();
            m_traceCheckBox.Name = "TraceCheckBox";
            m_traceCheckBox.Text = "Trace this marker during playback";
            // The box starts checked exactly when the marker already has a trace object.
            m_traceCheckBox.Checked = _markerClass.TraceObjectClass != null;
            CmdDlgLayout.AddWideRow(_table, m_traceCheckBox);
            CmdDlgLayout.AddOkCancel(this, _table, new EventHandler(m_okButton_Click));
        }

        private void m_okButton_Click(object sender, EventArgs e)
        {
            // Only a change of state does anything: checking an untraced marker gives it a new
            // trace object on the session's shared trace graphics, and an unchanged box leaves any
            // existing trace as it is.
            if (m_traceCheckBox.Checked && m_markerClass.TraceObjectClass == null)
            {
                m_markerClass.TraceObjectClass = new TraceObjectClass(m_motionSessionClass.GraphicsDataSetsTrace, m_motionSessionClass.ClientGraphicsTrace);
            }
            else if (!m_traceCheckBox.Checked && m_markerClass.TraceObjectClass != null)
            {
                // The trace's coordinates are cleared before the object is dropped.
                m_markerClass.TraceObjectClass.ClearCoordinateSet();
                m_markerClass.TraceObjectClass = null;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
