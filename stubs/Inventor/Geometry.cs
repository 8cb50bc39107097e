// Stand-in for Autodesk Inventor's transient geometry (Autodesk.Inventor.Interop, namespace Inventor):
// points, vectors, 4x4 matrices (column vectors, translation in column 4, 1-based cells), the analytic
// surfaces and curves and their evaluators. The math is done for real; lengths are in cm as in Inventor.
using System;

namespace Inventor
{
    public class TransientGeometry
    {
        public Point CreatePoint(double XCoord = 0, double YCoord = 0, double ZCoord = 0) { return new Point(XCoord, YCoord, ZCoord); }
        public Vector CreateVector(double XCoord = 0, double YCoord = 0, double ZCoord = 0) { return new Vector(XCoord, YCoord, ZCoord); }
        public Matrix CreateMatrix() { return new Matrix(); }
        public Plane CreatePlane(Point RootPoint, Vector Normal) { return new Plane(RootPoint, Normal.AsUnitVector()); }
        public Cylinder CreateCylinder(Point BasePoint, Vector AxisVector, double Radius) { return new Cylinder(BasePoint, AxisVector.AsUnitVector(), Radius); }
        public Cone CreateCone(Point BasePoint, Vector AxisVector, double Radius, double HalfAngle) { return new Cone(BasePoint, AxisVector.AsUnitVector(), Radius, HalfAngle); }
        public Sphere CreateSphere(Point CenterPoint, double Radius) { return new Sphere(CenterPoint, Radius); }
        public Circle CreateCircle(Point Center, Vector Normal, double Radius) { return new Circle(Center, Normal.AsUnitVector(), Radius); }
        public Arc3d CreateArc3d(Point Center, Vector Normal, Vector ReferenceVector, double Radius, double StartAngle, double SweepAngle)
        {
            return new Arc3d(Center, Normal.AsUnitVector(), ReferenceVector.AsUnitVector(), Radius, StartAngle, SweepAngle);
        }
        public LineSegment CreateLineSegment(Point StartPoint, Point EndPoint) { return new LineSegment(StartPoint, EndPoint); }
        public Line CreateLine(Point RootPoint, Vector Direction) { return new Line(RootPoint, Direction.AsUnitVector()); }
    }

    public class Point2d
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Point
    {
        public Point(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public Vector VectorTo(Point ToPoint) { return new Vector(ToPoint.X - X, ToPoint.Y - Y, ToPoint.Z - Z); }
        public double DistanceTo(Point ToPoint) { return VectorTo(ToPoint).Length; }
        public void TranslateBy(Vector Vector) { X += Vector.X; Y += Vector.Y; Z += Vector.Z; }
        public void TransformBy(Matrix Matrix)
        {
            double[] p = Matrix.Apply(X, Y, Z, 1);
            X = p[0]; Y = p[1]; Z = p[2];
        }
        public Point Copy() { return new Point(X, Y, Z); }
    }

    public class Vector
    {
        public Vector(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public void Normalize()
        {
            double l = Length;
            if (l > 0) { X /= l; Y /= l; Z /= l; }
        }
        public void ScaleBy(double Scale) { X *= Scale; Y *= Scale; Z *= Scale; }
        public void AddVector(Vector Vector) { X += Vector.X; Y += Vector.Y; Z += Vector.Z; }
        public double DotProduct(Vector Vector) { return X * Vector.X + Y * Vector.Y + Z * Vector.Z; }
        public Vector CrossProduct(Vector Vector)
        {
            return new Vector(Y * Vector.Z - Z * Vector.Y, Z * Vector.X - X * Vector.Z, X * Vector.Y - Y * Vector.X);
        }
        public double AngleTo(Vector Vector)
        {
            double l = Length * Vector.Length;
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, DotProduct(Vector) / l)));
        }
        public void TransformBy(Matrix Matrix)
        {
            double[] v = Matrix.Apply(X, Y, Z, 0);
            X = v[0]; Y = v[1]; Z = v[2];
        }
        public UnitVector AsUnitVector() { return new UnitVector(X, Y, Z); }
        public Vector Copy() { return new Vector(X, Y, Z); }
    }

    public class UnitVector
    {
        private Vector m_v;
        public UnitVector(double x, double y, double z) { m_v = new Vector(x, y, z); m_v.Normalize(); }
        public double X { get { return m_v.X; } }
        public double Y { get { return m_v.Y; } }
        public double Z { get { return m_v.Z; } }
        public Vector AsVector() { return m_v.Copy(); }
    }

    public class Matrix
    {
        private double[,] m = new double[4, 4];

        public Matrix() { SetToIdentity(); }

        public void SetToIdentity()
        {
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    m[i, j] = i == j ? 1 : 0;
        }
        public double get_Cell(int Row, int Column) { return m[Row - 1, Column - 1]; }
        public void set_Cell(int Row, int Column, double Value) { m[Row - 1, Column - 1] = Value; }

        public Vector Translation
        {
            get { return new Vector(m[0, 3], m[1, 3], m[2, 3]); }
            set { m[0, 3] = value.X; m[1, 3] = value.Y; m[2, 3] = value.Z; }
        }
        public void SetTranslation(Vector Translation, bool ResetRotation = false)
        {
            if (ResetRotation) SetToIdentity();
            this.Translation = Translation;
        }
        public void SetCoordinateSystem(Point Origin, Vector XAxis, Vector YAxis, Vector ZAxis)
        {
            SetToIdentity();
            Vector[] axes = { XAxis, YAxis, ZAxis };
            for (int c = 0; c < 3; c++)
            {
                m[0, c] = axes[c].X; m[1, c] = axes[c].Y; m[2, c] = axes[c].Z;
            }
            m[0, 3] = Origin.X; m[1, 3] = Origin.Y; m[2, 3] = Origin.Z;
        }
        public void GetCoordinateSystem(out Point Origin, out Vector XAxis, out Vector YAxis, out Vector ZAxis)
        {
            Origin = new Point(m[0, 3], m[1, 3], m[2, 3]);
            XAxis = new Vector(m[0, 0], m[1, 0], m[2, 0]);
            YAxis = new Vector(m[0, 1], m[1, 1], m[2, 1]);
            ZAxis = new Vector(m[0, 2], m[1, 2], m[2, 2]);
        }
        public void GetMatrixData(ref double[] MatrixData)
        {
            if (MatrixData == null || MatrixData.Length < 16) MatrixData = new double[16];
            for (int i = 0; i < 16; i++) MatrixData[i] = m[i / 4, i % 4];
        }
        public void PutMatrixData(ref double[] MatrixData)
        {
            for (int i = 0; i < 16; i++) m[i / 4, i % 4] = MatrixData[i];
        }
        // this = Matrix * this
        public void TransformBy(Matrix Matrix) { m = Multiply(Matrix.m, m); }
        // this = this * Matrix
        public void PostMultiplyBy(Matrix Matrix) { m = Multiply(m, Matrix.m); }
        public Matrix Copy()
        {
            Matrix c = new Matrix();
            c.m = (double[,])m.Clone();
            return c;
        }
        public void Invert()
        {
            double[,] a = (double[,])m.Clone();
            double[,] inv = new Matrix().m;
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-15) throw new ArgumentException("The matrix is singular.");
                SwapRows(a, c, p); SwapRows(inv, c, p);
                double d = a[c, c];
                for (int j = 0; j < 4; j++) { a[c, j] /= d; inv[c, j] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    for (int j = 0; j < 4; j++) { a[r, j] -= f * a[c, j]; inv[r, j] -= f * inv[c, j]; }
                }
            }
            m = inv;
        }
        internal double[] Apply(double x, double y, double z, double w)
        {
            double[] v = { x, y, z, w }, r = new double[4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) r[i] += m[i, j] * v[j];
            return r;
        }
        private static void SwapRows(double[,] a, int r1, int r2)
        {
            for (int j = 0; j < 4; j++) { double t = a[r1, j]; a[r1, j] = a[r2, j]; a[r2, j] = t; }
        }
        private static double[,] Multiply(double[,] a, double[,] b)
        {
            double[,] r = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) r[i, j] += a[i, k] * b[k, j];
            return r;
        }
    }

    // The evaluators return points on their geometry: Params hold one or two values per point,
    // Points three coordinates per point.
    public class SurfaceEvaluator
    {
        private Func<double, double, Point> m_at;
        internal SurfaceEvaluator(Func<double, double, Point> at) { m_at = at; }
        public void GetPointAtParam(ref double[] Params, ref double[] Points)
        {
            int n = Params.Length / 2;
            if (Points == null || Points.Length < 3 * n) Points = new double[3 * n];
            for (int i = 0; i < n; i++)
            {
                Point p = m_at(Params[2 * i], Params[2 * i + 1]);
                Points[3 * i] = p.X; Points[3 * i + 1] = p.Y; Points[3 * i + 2] = p.Z;
            }
        }
    }

    public class CurveEvaluator
    {
        private Func<double, Point> m_at;
        internal CurveEvaluator(Func<double, Point> at) { m_at = at; }
        public void GetPointAtParam(ref double[] Params, ref double[] Points)
        {
            if (Points == null || Points.Length < 3 * Params.Length) Points = new double[3 * Params.Length];
            for (int i = 0; i < Params.Length; i++)
            {
                Point p = m_at(Params[i]);
                Points[3 * i] = p.X; Points[3 * i + 1] = p.Y; Points[3 * i + 2] = p.Z;
            }
        }
    }

    // Shared helpers of the analytic geometry.
    internal static class Geo
    {
        // Two unit vectors perpendicular to n and to each other, (u, v, n) right-handed.
        internal static void Basis(UnitVector n, out Vector u, out Vector v)
        {
            Vector nv = n.AsVector();
            Vector helper = Math.Abs(n.X) <= Math.Abs(n.Y) && Math.Abs(n.X) <= Math.Abs(n.Z) ? new Vector(1, 0, 0)
                : Math.Abs(n.Y) <= Math.Abs(n.Z) ? new Vector(0, 1, 0) : new Vector(0, 0, 1);
            v = nv.CrossProduct(helper); v.Normalize();
            u = v.CrossProduct(nv); u.Normalize();
        }
        internal static Point Offset(Point p, params object[] scaledVectors)
        {
            Point r = p.Copy();
            for (int i = 0; i < scaledVectors.Length; i += 2)
            {
                Vector s = ((Vector)scaledVectors[i]).Copy();
                s.ScaleBy((double)scaledVectors[i + 1]);
                r.TranslateBy(s);
            }
            return r;
        }
        internal static Point Moved(Point p, Matrix t) { Point r = p.Copy(); r.TransformBy(t); return r; }
        internal static UnitVector Turned(UnitVector u, Matrix t) { Vector v = u.AsVector(); v.TransformBy(t); return v.AsUnitVector(); }
        // The geometry moved by t (how an occurrence's entities follow its transformation).
        internal static object Transformed(object g, Matrix t)
        {
            if (g is Plane) { Plane p = (Plane)g; return new Plane(Moved(p.RootPoint, t), Turned(p.Normal, t)); }
            if (g is Cylinder) { Cylinder c = (Cylinder)g; return new Cylinder(Moved(c.BasePoint, t), Turned(c.AxisVector, t), c.Radius); }
            if (g is Cone) { Cone c = (Cone)g; return new Cone(Moved(c.BasePoint, t), Turned(c.AxisVector, t), c.Radius, c.HalfAngle); }
            if (g is Sphere) { Sphere s = (Sphere)g; return new Sphere(Moved(s.CenterPoint, t), s.Radius); }
            if (g is Circle) { Circle c = (Circle)g; return new Circle(Moved(c.Center, t), Turned(c.Normal, t), c.Radius); }
            if (g is Arc3d) { Arc3d a = (Arc3d)g; return new Arc3d(Moved(a.Center, t), Turned(a.Normal, t), Turned(a.ReferenceVector, t), a.Radius, a.StartAngle, a.SweepAngle); }
            if (g is LineSegment) { LineSegment l = (LineSegment)g; return new LineSegment(Moved(l.StartPoint, t), Moved(l.EndPoint, t)); }
            if (g is Line) { Line l = (Line)g; return new Line(Moved(l.RootPoint, t), Turned(l.Direction, t)); }
            if (g is Point) return Moved((Point)g, t);
            throw new ArgumentException("Unknown geometry.");
        }
    }

    public class Plane
    {
        internal Plane(Point root, UnitVector normal) { RootPoint = root; Normal = normal; }
        public Point RootPoint { get; private set; }
        public UnitVector Normal { get; private set; }
        // (u, v) -> RootPoint + u*U + v*V, U and V perpendicular to the normal.
        public SurfaceEvaluator Evaluator
        {
            get
            {
                Vector u, v; Geo.Basis(Normal, out u, out v);
                return new SurfaceEvaluator((a, b) => Geo.Offset(RootPoint, u, a, v, b));
            }
        }
    }

    public class Cylinder
    {
        internal Cylinder(Point basePoint, UnitVector axis, double radius) { BasePoint = basePoint; AxisVector = axis; Radius = radius; }
        public Point BasePoint { get; private set; }
        public UnitVector AxisVector { get; private set; }
        public double Radius { get; private set; }
        // (angle, height along the axis)
        public SurfaceEvaluator Evaluator
        {
            get
            {
                Vector u, v; Geo.Basis(AxisVector, out u, out v);
                return new SurfaceEvaluator((a, h) => Geo.Offset(BasePoint, u, Radius * Math.Cos(a), v, Radius * Math.Sin(a), AxisVector.AsVector(), h));
            }
        }
    }

    public class Cone
    {
        internal Cone(Point basePoint, UnitVector axis, double radius, double halfAngle) { BasePoint = basePoint; AxisVector = axis; Radius = radius; HalfAngle = halfAngle; }
        public Point BasePoint { get; private set; }
        public UnitVector AxisVector { get; private set; }
        public double Radius { get; private set; }
        public double HalfAngle { get; private set; }
        // (angle, height along the axis); the radius grows by tan(HalfAngle) per unit of height.
        public SurfaceEvaluator Evaluator
        {
            get
            {
                Vector u, v; Geo.Basis(AxisVector, out u, out v);
                return new SurfaceEvaluator((a, h) =>
                {
                    double r = Radius + h * Math.Tan(HalfAngle);
                    return Geo.Offset(BasePoint, u, r * Math.Cos(a), v, r * Math.Sin(a), AxisVector.AsVector(), h);
                });
            }
        }
    }

    public class Sphere
    {
        internal Sphere(Point center, double radius) { CenterPoint = center; Radius = radius; }
        public Point CenterPoint { get; private set; }
        public double Radius { get; private set; }
        // (longitude, latitude) about the assembly's z axis.
        public SurfaceEvaluator Evaluator
        {
            get
            {
                return new SurfaceEvaluator((lon, lat) => Geo.Offset(CenterPoint,
                    new Vector(1, 0, 0), Radius * Math.Cos(lat) * Math.Cos(lon),
                    new Vector(0, 1, 0), Radius * Math.Cos(lat) * Math.Sin(lon),
                    new Vector(0, 0, 1), Radius * Math.Sin(lat)));
            }
        }
    }

    public class Circle
    {
        internal Circle(Point center, UnitVector normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point Center { get; private set; }
        public UnitVector Normal { get; private set; }
        public double Radius { get; private set; }
        // angle -> a point on the circle
        public CurveEvaluator Evaluator
        {
            get
            {
                Vector u, v; Geo.Basis(Normal, out u, out v);
                return new CurveEvaluator(a => Geo.Offset(Center, u, Radius * Math.Cos(a), v, Radius * Math.Sin(a)));
            }
        }
    }

    public class Arc3d
    {
        internal Arc3d(Point center, UnitVector normal, UnitVector reference, double radius, double start, double sweep)
        {
            Center = center; Normal = normal; ReferenceVector = reference; Radius = radius; StartAngle = start; SweepAngle = sweep;
        }
        public Point Center { get; private set; }
        public UnitVector Normal { get; private set; }
        public UnitVector ReferenceVector { get; private set; }
        public double Radius { get; private set; }
        public double StartAngle { get; private set; }
        public double SweepAngle { get; private set; }
        // angle from the reference vector -> a point on the arc's circle
        public CurveEvaluator Evaluator
        {
            get
            {
                Vector u = ReferenceVector.AsVector(), v = Normal.AsVector().CrossProduct(u);
                return new CurveEvaluator(a => Geo.Offset(Center, u, Radius * Math.Cos(a), v, Radius * Math.Sin(a)));
            }
        }
    }

    public class LineSegment
    {
        internal LineSegment(Point start, Point end) { StartPoint = start; EndPoint = end; }
        public Point StartPoint { get; private set; }
        public Point EndPoint { get; private set; }
        // 0 -> StartPoint, 1 -> EndPoint
        public CurveEvaluator Evaluator
        {
            get { return new CurveEvaluator(t => Geo.Offset(StartPoint, StartPoint.VectorTo(EndPoint), t)); }
        }
    }

    /// <summary>
    /// Inventor's Line has an Evaluator property, but this stub does not, so a Line here cannot be
    /// sampled through GetPointAtParam the way the other curves can.
    /// </summary>
    public class Line
    {
        internal Line(Point root, UnitVector direction) { RootPoint = root; Direction = direction; }
        public Point RootPoint { get; private set; }
        public UnitVector Direction { get; private set; }
    }
}
