/*
 * Turns a torque about the joint axis into the N*m constant that the solver equation takes; index
 * 1 reads lbf*in, and any other index reads N*mm.
 */
namespace INMotion2009Project
{
    public class TorquePropertyClass : DynamicPropertyClass
    {
        public TorquePropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Torque";
        }

        //Torque about the joint axis: N*mm or lbf*in.
        public override string GetForceTorqueGeneralEquation()
        {
            // Example: 500 N*mm gives 0.5 N*m, and 10 lbf*in gives about 1.13 N*m.
            double torqueInSI = Value * 0.001;
            if (ValueUnitIndex == 1)
            {
                torqueInSI = Value * 0.1129848290276167; //pound-force inch
            }
            return InventorButton.GetValidString(torqueInSI);
        }
    }
}
