/*
 * Stores the value, unit index, marker pair, general force/torque object and browser node for one
 * dynamic property of a constraint. Subclasses supply the equation text and the node identifier.
 * GetGraphPlotDetailsClass uses that identifier and the constraint to build a plot details object
 * on its first call, then returns the same cached object.
 */
using System.Windows.Forms;
using Inventor;
using INMotion2009;


namespace INMotion2009Project
{
    public abstract class DynamicPropertyClass
    {
        private double m_value;
        private int m_valueUnitIndex;

        private INMotion2009.CSMMarker m_markerI;
        private INMotion2009.CSMMarker m_markerJ;
        private INMotion2009.CSMForceTorqueGeneral m_forceTorqueGeneral;
        private Inventor.BrowserNode m_browserNode;
        /// <summary>
        /// Stays null until GetGraphPlotDetailsClass first runs, and after that is never replaced.
        /// </summary>
        private GraphPlotDetailsClass m_graphPlotDetailsClass;
        /// <summary>
        /// Only the constructor that takes a constraint sets this, and no setter exists. After the
        /// parameterless constructor it stays null and is passed on as null to the plot details.
        /// </summary>
        private ConstraintClass m_constraintClass;

        public double Value
        {
            set { m_value = value; }
            get { return m_value; }
        }

        public int ValueUnitIndex
        {
            set { m_valueUnitIndex = value; }
            get { return m_valueUnitIndex; }
        }

        public INMotion2009.CSMMarker MarkerI
        {
            set { m_markerI = value; }
            get { return m_markerI; }
        }

        public INMotion2009.CSMMarker MarkerJ
        {
            set { m_markerJ = value; }
            get { return m_markerJ; }
        }

        public INMotion2009.CSMForceTorqueGeneral ForceTorqueGeneral
        {
            set { m_forceTorqueGeneral = value; }
            get { return m_forceTorqueGeneral; }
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

        /// <summary>
        /// Each subclass builds its own equation string.
        /// </summary>
        public abstract string GetForceTorqueGeneralEquation();

        public abstract string GetNodeIdentifier();

        public DynamicPropertyClass() { }

        public DynamicPropertyClass(ConstraintClass _constraintClass)
        {
            m_constraintClass = _constraintClass;
        }

        /// <summary>
        /// The identifier is read only on the first call, so a later change in what
        /// GetNodeIdentifier returns does not reach the cached object.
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
