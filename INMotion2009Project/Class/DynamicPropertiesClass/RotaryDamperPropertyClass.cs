/*
 * Builds the damping term -c*WZ for a rotary damper, with c converted to N*m*s/rad.
 */
namespace INMotion2009Project
{
    public class RotaryDamperPropertyClass : DynamicPropertyClass
    {
        public RotaryDamperPropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Rotary Damper";
        }

        //-c*WZ: damping in N*mm*s/deg or lbf*in*s/rad.
        public override string GetForceTorqueGeneralEquation()
        {
            // N*mm*s/deg becomes N*m*s/rad by multiplying by 0.001 and then by 180/pi, because a
            // coefficient per degree is 57.3 times larger per radian; a value of 1 gives about
            // 0.0573.
            double dampingInSI = Value * 0.001 * (180.0 / System.Math.PI);
            if (ValueUnitIndex == 1)
            {
                dampingInSI = Value * 0.1129848290276167;
            }
            return "-" + InventorButton.GetValidString(dampingInSI) + "*WZ";
        }
    }
}
