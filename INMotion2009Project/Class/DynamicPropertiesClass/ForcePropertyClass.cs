/*
 * Turns a force entered along the joint axis into the constant in newtons that the solver equation
 * takes; unit index 1 means pound-force, and any other index means newtons.
 */
namespace INMotion2009Project
{
    public class ForcePropertyClass : DynamicPropertyClass
    {
        public ForcePropertyClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Force";
        }

        //Force along the joint axis: N or lbf.
        public override string GetForceTorqueGeneralEquation()
        {
            double forceInSI = Value;
            // Example: 10 lbf gives about 44.48 N.
            if (ValueUnitIndex == 1)
            {
                forceInSI *= 4.4482216152605; //pound-force
            }
            return InventorButton.GetValidString(forceInSI);
        }
    }
}
