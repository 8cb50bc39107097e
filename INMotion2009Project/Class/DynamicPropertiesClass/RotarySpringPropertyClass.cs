/*
 * Builds the spring term -k*(AZ-a0) for a rotary spring, with k in N*m/rad and the initial angle
 * a0 in radians.
 */
namespace INMotion2009Project
{
    public class RotarySpringPropertyClass : DynamicPropertyClass
    {
        public RotarySpringPropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Rotary Spring";
        }

        /// <summary>
        /// Initial angle a0, in degrees unless ValueUnitIndex is 1, in which case it is in radians.
        /// </summary>
        private double m_initialAngle;

        public double InitialAngle
        {
            set { m_initialAngle = value; }
            get { return m_initialAngle; }
        }

        //-k*(AZ-a0): stiffness in N*mm/deg or lbf*in/rad, initial angle in deg or rad.
        public override string GetForceTorqueGeneralEquation()
        {
            // Example: 1000 N*mm/deg and 30 degrees give about 57.3 N*m/rad and 0.5236 rad.
            double stiffnessInSI = Value * 0.001 * (180.0 / System.Math.PI);
            double initialAngleInSI = InventorButton.ConvertDegreeToRadians(m_initialAngle);
            if (ValueUnitIndex == 1)
            {
                stiffnessInSI = Value * 0.1129848290276167;
                // The angle is already in radians, so it is used as entered.
                initialAngleInSI = m_initialAngle;
            }
            return "-" + InventorButton.GetValidString(stiffnessInSI) + "*(AZ-" + InventorButton.GetValidString(initialAngleInSI) + ")";
        }
    }
}
