/*
 * Builds the damping term -c*VZ for a linear damper, with c converted to N*s/m.
 */
namespace INMotion2009Project
{
    public class LinearDamperPropertyClass : DynamicPropertyClass
    {
        public LinearDamperPropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Linear Damper";
        }

        //-c*VZ: damping in N*s/mm or lbf*s/in.
        public override string GetForceTorqueGeneralEquation()
        {
            // The default unit is N*s/mm, so the value is multiplied by 1000 and 2 N*s/mm gives
            // 2000; index 1 reads lbf*s/in, about 175.13 N*s/m for each unit.
            double dampingInSI = Value * 1000.0;
            if (ValueUnitIndex == 1)
            {
                dampingInSI = Value * 4.4482216152605 / 0.0254;
            }
            return "-" + InventorButton.GetValidString(dampingInSI) + "*VZ";
        }
    }
}
