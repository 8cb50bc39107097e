/*
 * Base class for a constraint's driven motion. It holds a constant value, an oscillation flag with
 * frequency, an amplitude and an offset, each value paired with a unit index, plus the browser
 * node and owning constraint. The value fields are protected so subclasses can read the raw
 * numbers and convert them to SI. GetGraphPlotDetailsClass builds a plot details object from the
 * subclass identifier on its first call and caches it for later calls.
 */
using System;

namespace INMotion2009Project
{
    public abstract class MotionClass
    {
        protected double m_constantValue;
        /// <summary>
        /// TranslationClass reads index 0 as millimetres per second and any other index as inches
        /// per second.
        /// </summary>
        protected int m_constantUnitIndex;

        protected Boolean m_oscillation;
        /// <summary>
        /// Has no unit index and is stored exactly as set.
        /// </summary>
        protected double m_frequency;

        protected double m_amplitudeValue;
        /// <summary>
        /// TranslationClass reads index 0 as millimetres and any other index as inches.
        /// </summary>
        protected int m_amplitudeUnitIndex;

        protected double m_offsetValue;
        /// <summary>
        /// TranslationClass reads index 0 as degrees and converts it; any other index leaves the
        /// value unchanged.
        /// </summary>
        protected int m_offsetUnitIndex;

        protected Inventor.BrowserNode m_browserNode;
        /// <summary>
        /// Only the constraint constructor sets this, and it has no setter.
        /// </summary>
        private ConstraintClass m_constraintClass;
        private GraphPlotDetailsClass m_graphPlotDetailsClass;

        public double ConstantValue
        {
            set { m_constantValue = value; }
            get { return m_constantValue; }
        }

        /// <summary>
        /// Despite its name, this reads and writes the constant's unit index, not the value.
        /// </summary>
        public int ConstantValueIndex
        {
            set { m_constantUnitIndex = value; }
            get { return m_constantUnitIndex; }
        }

        public Boolean OscillationBool
        {
            set { m_oscillation = value; }
            get { return m_oscillation; }
        }

        public double Frequency
        {
            set { m_frequency = value; }
            get { return m_frequency; }
        }

        public double Amplitude
        {
            set { m_amplitudeValue = value; }
            get { return m_amplitudeValue; }
        }

        public int AmplitudeUnitIndex
        {
            set { m_amplitudeUnitIndex = value; }
            get { return m_amplitudeUnitIndex; }
        }

        public double Offset
        {
            set { m_offsetValue = value; }
            get { return m_offsetValue; }
        }

        public int OffsetUnitIndex
        {
            set { m_offsetUnitIndex = value; }
            get { return m_offsetUnitIndex; }
        }

        public Inventor.BrowserNode BrowserNode
        {
            set { m_browserNode = value; }
            get { return m_browserNode; }
        }

        public ConstraintClass ConstraintClass
        {
            get { return m_constraintClass; }
        }

        public abstract string GetNodeIdentifier();
        public MotionClass() { }

        public MotionClass(ConstraintClass _constraintClass)
        {
            m_constraintClass = _constraintClass;
        }

        /// <summary>
        /// Lazily creates the plot details once from the constraint and the subclass identifier.
        /// Every later call returns that same instance.
        /// </summary>
        public GraphPlotDetailsClass GetGraphPlotDetailsClass()
        {
            GraphPlotDetailsClass graphPlotDetailsClass = null;

            if (m_graphPlotDetailsClass == null)
            {
                string identifier = GetNodeIdentifier();

                m_graphPlotDetailsClass = new GraphPlotDetailsClass(m_constraintClass, identifier);

            }

            graphPlotDetailsClass = m_graphPlotDetailsClass;

            return graphPlotDetailsClass;
        }


    }
}
