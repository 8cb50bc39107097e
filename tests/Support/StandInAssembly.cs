// Test helper: builds assemblies in the Inventor stand-in, in assembly coordinates (cm, radians).
using System;
using Inventor;

namespace INMotion2009Addin.Tests
{
    public class StandInAssembly
    {
        public readonly Application App;
        public readonly AssemblyDocument Doc;
        public readonly TransientGeometry TG;

        public StandInAssembly(Application app)
        {
            App = app;
            TG = app.TransientGeometry;
            // The cast assumes that adding a document of kind kAssemblyDocumentObject returns an
            // assembly document; every other member reaches the assembly through Doc.
            Doc = (AssemblyDocument)app.Documents.Add(DocumentTypeEnum.kAssemblyDocumentObject);
        }

        public AssemblyConstraints Constraints { get { return Doc.ComponentDefinition.Constraints; } }

        public ComponentOccurrence Place(string file, Matrix position = null, bool grounded = false)
        {
            // A null position falls back to a new matrix from TG.CreateMatrix, so a part placed
            // without a pose sits at the assembly origin.
            ComponentOccurrence occ = Doc.ComponentDefinition.Occurrences.Add(file, position ?? TG.CreateMatrix());
            // Grounded is set on every placed occurrence, so parts are movable unless the caller
            // passes true.
            occ.Grounded = grounded;
            return occ;
        }

        public Point P(double x, double y, double z) { return TG.CreatePoint(x, y, z); }
        public Vector V(double x, double y, double z) { return TG.CreateVector(x, y, z); }
        /// <summary>
        /// The face and edge helpers build transient geometry and attach it to the given
        /// occurrence, with all points and vectors in assembly coordinates.
        /// </summary>
        public Face PlaneFace(ComponentOccurrence o, Point root, Vector normal) { return o.AddFace(TG.CreatePlane(root, normal)); }
        public Face CylinderFace(ComponentOccurrence o, Point basePoint, Vector axis, double radius) { return o.AddFace(TG.CreateCylinder(basePoint, axis, radius)); }
        public Face SphereFace(ComponentOccurrence o, Point center, double radius) { return o.AddFace(TG.CreateSphere(center, radius)); }
        public Edge CircleEdge(ComponentOccurrence o, Point center, Vector normal, double radius) { return o.AddEdge(TG.CreateCircle(center, normal, radius)); }

        // A rotation of angle about z through the origin, then a move by (x, y, z).
        public Matrix Pose(double angle, double x, double y, double z)
        {
            Matrix m = TG.CreateMatrix();
            // The x and y axes are the unit vectors rotated by angle, and z stays (0, 0, 1), so
            // the frame is right-handed for any angle; for example, Pose(π/2, 10, 0, 0) gives an x
            // axis of about (0, 1, 0), a y axis of about (-1, 0, 0) and an origin of (10, 0, 0).
            m.SetCoordinateSystem(P(x, y, z), V(Math.Cos(angle), Math.Sin(angle), 0), V(-Math.Sin(angle), Math.Cos(angle), 0), V(0, 0, 1));
            return m;
        }

        // A grounded base and an arm on an Insert about the z axis through (0, 0, 1), the arm placed at (5, 0, 1).
        public static StandInAssembly Crank(Application app)
        {
            StandInAssembly a = new StandInAssembly(app);
            ComponentOccurrence b = a.Place("Base.ipt", null, true);
            ComponentOccurrence arm = a.Place("Arm.ipt", a.Pose(0, 5, 0, 1));
            // Both circles are centred at (0, 0, 1) in assembly space, so the pivot lies 5 cm from
            // the arm's own origin.
            a.Constraints.AddInsertConstraint(a.CircleEdge(b, a.P(0, 0, 1), a.V(0, 0, 1), 1), a.CircleEdge(arm, a.P(0, 0, 1), a.V(0, 0, 1), 1), true, 0);
            return a;
        }

        // A grounded base and movable parts on each kind of joint, with one suppressed constraint.
        public static StandInAssembly Mechanism(Application app)
        {
            StandInAssembly a = new StandInAssembly(app);
            ComponentOccurrence b = a.Place("Base.ipt", null, true);
            // The crank is turned a quarter turn, and its Insert pivot at (11, 0, 2) sits 1 cm
            // from its origin along x and 2 cm up along z.
            ComponentOccurrence crank = a.Place("Crank.ipt", a.Pose(Math.PI / 2, 10, 0, 0));
            ComponentOccurrence slider = a.Place("Slider.ipt", a.Pose(0, 0, 20, 0));
            ComponentOccurrence plate = a.Place("Plate.ipt", a.Pose(0, 0, -20, 0));
            ComponentOccurrence roller = a.Place("Roller.ipt", a.Pose(0, 30, 0, 0));
            ComponentOccurrence ball = a.Place("Ball.ipt", a.Pose(0, -30, 0, 0));
            a.Constraints.AddInsertConstraint(a.CircleEdge(b, a.P(11, 0, 2), a.V(0, 0, 1), 1), a.CircleEdge(crank, a.P(11, 0, 2), a.V(0, 0, 1), 1), true, 0);
            // The coaxial cylinders run along x at y = 20, leaving the slider free to slide along
            // and turn about that axis.
            a.Constraints.AddMateConstraint(a.CylinderFace(b, a.P(0, 20, 0), a.V(1, 0, 0), 1), a.CylinderFace(slider, a.P(0, 20, 0), a.V(1, 0, 0), 1), 0);
            // The plate normals point in opposite directions, +z against -z; the Flush and 30°
            // (π/6) Angle constraints that follow hold the plate as well.
            a.Constraints.AddMateConstraint(a.PlaneFace(b, a.P(0, -20, 0), a.V(0, 0, 1)), a.PlaneFace(plate, a.P(0, -20, 0), a.V(0, 0, -1)), 0);
            a.Constraints.AddFlushConstraint(a.PlaneFace(b, a.P(0, -20, 0), a.V(1, 0, 0)), a.PlaneFace(plate, a.P(0, -20, 0), a.V(1, 0, 0)), 0);
            // The roller's cylinder axis runs along y through (30, 0, 1) with radius 1, so it
            // touches the plane z = 0.
            a.Constraints.AddMateConstraint(a.PlaneFace(b, a.P(30, 0, 0), a.V(0, 0, 1)), a.CylinderFace(roller, a.P(30, 0, 1), a.V(0, 1, 0), 1), 0);
            a.Constraints.AddMateConstraint(a.SphereFace(b, a.P(-30, 0, 0), 1), a.SphereFace(ball, a.P(-30, 0, 0), 1), 0);
            a.Constraints.AddAngleConstraint(a.PlaneFace(b, a.P(0, -20, 0), a.V(0, 1, 0)), a.PlaneFace(plate, a.P(0, -20, 0), a.V(0, 1, 0)), Math.PI / 6);
            // Suppressed is set on the constraint that Add returns, and this constraint joins two
            // parts that are not grounded.
            a.Constraints.AddMateConstraint(a.PlaneFace(roller, a.P(30, 0, 2), a.V(0, 0, 1)), a.PlaneFace(ball, a.P(30, 0, 2), a.V(0, 0, -1)), 0).Suppressed = true;
            return a;
        }
    }
}
