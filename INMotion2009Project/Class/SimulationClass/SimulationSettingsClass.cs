/*
 * Holds the simulation's start time, end time, frame interval and error tolerance, each a plain
 * property with a default value; the setters store what they are given.
 */
namespace INMotion2009Project
{
    public class SimulationSettingsClass
    {
        private double m_timeStart = 0.0;
        private double m_timeEnd = 1.0;
        /// <summary>
        /// With the defaults, 0.0 to 1.0 in steps of 0.05 gives 20 intervals.
        /// </summary>
        private double m_frameInterval = 0.05;
        private double m_errorTolerance = 0.001;

        public double TimeStart
        {
            set { m_timeStart = value; }
            get { return m_timeStart; }
        }

        public double TimeEnd
        {
            set { m_timeEnd = value; }
            get { return m_timeEnd; }
        }

        public double FrameInterval
        {
            set { m_frameInterval = value; }
            get { return m_frameInterval; }
        }

        public double ErrorTolerance
        {
            set { m_errorTolerance = value; }
            get { return m_errorTolerance; }
        }
    }
}
