using System.Collections.Generic;

namespace INMotion2009Project
{
    //What one force/torque plot shows: the element (joint, motion or property of a constraint), its title and
    //quantities, and its open plot, so that it can be shown again or deleted.
    public class GraphPlotDetailsClass
    {
        private ConstraintClass m_constraintClass;
        private string m_identifier;
        private PlotCmdDlg m_plotCmdDlg;

        //_identifier: "Constraint", or the node identifier of the motion or property
        public GraphPlotDetailsClass(ConstraintClass _constraintClass, string _identifier)
        {
            m_constraintClass = _constraintClass;
            m_identifier = _identifier;
        }

        public string Title
        {
            // The joint itself shows its joint type, and a motion or property shows its
            // identifier, e.g. "Name (Torque)".
            get { return m_constraintClass.ConstraintName + " (" + (m_identifier == "Constraint" ? m_constraintClass.JointType : m_identifier) + ")"; }
        }

        public PlotCmdDlg PlotCmdDlg
        {
            get { return m_plotCmdDlg; }
            set { m_plotCmdDlg = value; }
        }

        //The force along and torque about the joint axis that the solver reported at each frame.
        public PlotCmdDlg CreatePlot(List<SimulationFrameClass> _simulationFrameClassList)
        {
            int _count = _simulationFrameClassList.Count;
            double[] _times = new double[_count];
            // Row 0 is force and row 1 is torque, in the same order as the series labels passed
            // below.
            double[][] _values = { new double[_count], new double[_count] };
            for (int i = 0; i < _count; i++)
            {
                _times[i] = _simulationFrameClassList[i].Time;
                double[] _forceTorque = _simulationFrameClassList[i].GetForceTorque(this);
                // A frame with no data for this element keeps 0 in both rows, so every time still
                // has a point.
                if (_forceTorque != null)
                {
                    _values[0][i] = _forceTorque[0];
                    _values[1][i] = _forceTorque[1];
                }
            }
            // The values are plotted as reported; the labels state N and N*m, and nothing here
            // converts units.
            return new PlotCmdDlg("Force/Torque: " + Title, _times, new string[] { "Force (N)", "Torque (N*m)" }, _values);
        }
    }
}
