using System.Collections.Generic;
using Inventor;

namespace INMotion2009Project
{
    //One solved frame of the simulation: its time, each occurrence's transformation (cm, in the order of the
    //session's OccurrenceClassList) and the force and torque of each plotted element.
    public class SimulationFrameClass
    {
        private double m_time;
        /// <summary>
        /// The caller fills this list directly. Entry i must belong to item i of the session's
        /// OccurrenceClassList.
        /// </summary>
        private List<Matrix> m_occurrenceTransformationList = new List<Matrix>();
        private Dictionary<GraphPlotDetailsClass, double[]> m_forceTorqueDictionary = new Dictionary<GraphPlotDetailsClass, double[]>();

        public SimulationFrameClass(double _time)
        {
            m_time = _time;
        }

        public double Time
        {
            get { return m_time; }
        }

        public List<Matrix> OccurrenceTransformationList
        {
            get { return m_occurrenceTransformationList; }
        }

        public void SetForceTorque(GraphPlotDetailsClass _graphPlotDetailsClass, double _force, double _torque)
        {
            // A second call for the same element replaces its pair. Index 0 holds the force and
            // index 1 the torque.
            m_forceTorqueDictionary[_graphPlotDetailsClass] = new double[] { _force, _torque };
        }

        //Force and torque of the element, or null when the frame has none for it.
        public double[] GetForceTorque(GraphPlotDetailsClass _graphPlotDetailsClass)
        {
            double[] _forceTorque = null;
            m_forceTorqueDictionary.TryGetValue(_graphPlotDetailsClass, out _forceTorque);
            return _forceTorque;
        }
    }
}
