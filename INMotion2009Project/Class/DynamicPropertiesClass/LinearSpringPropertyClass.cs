/*
 * Builds the spring term -k*(DZ-L0) for a linear spring, converting the stiffness to N/m and the
 * free length to metres before writing them into the equation.
 */
namespace INMotion2009Project
{
    public class LinearSpringPropertyClass : DynamicPropertyClass
    {
        public LinearSpringPropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Linear Spring";
        }

        /// <summary>
        /// Free length L0, in millimetres unless ValueUnitIndex is 1, in which case it is in
        /// inches.
        /// </summary>
        private double m_freeLength;

        public double FreeLength
        {
            set { m_freeLength = value; }
            get { return m_freeLength; }
        }

        //-k*(DZ-L0): stiffness in N/mm or lbf/in, free length in mm or in.
        public override string GetForceTorqueGeneralEquation()
        {
            // Example: 2 N/mm and 50 mm give 2000 and 0.05 in the term.
            double stiffnessInSI = Value * 1000.0;
            double freeLengthInSI = m_freeLength * 0.001;
            if (ValueUnitIndex == 1)
            {
                stiffnessInSI = Value * 4.4482216152605 / 0.0254;
                freeLengthInSI = m_freeLength * 0.0254;
            }
            return "-" + InventorButton.GetValidString(stiffnessInSI) + "*(DZ-" + InventorButton.GetValidString(freeLengthInSI) + ")";
        }
    }
}
