namespace INMotion2009Project
{
    //What one force/torque plot shows: the element (joint, motion or property of a constraint).
    public class GraphPlotDetailsClass
    {
        private ConstraintClass m_constraintClass;
        private string m_identifier;

        public GraphPlotDetailsClass(ConstraintClass _constraintClass, string _identifier)
        {
            m_constraintClass = _constraintClass;
            m_identifier = _identifier;
        }

        public ConstraintClass ConstraintClass
        {
            get { return m_constraintClass; }
        }

        //"Constraint", or the node identifier of the motion or property
        public string Identifier
        {
            get { return m_identifier; }
        }
    }
}
