// Stand-in for the CADSM motion solver (namespace INMotion2009): its run. A part joined by a joint that has a
// motion moves relative to the part on the other side by f(t) - f(Tstart), a rotation about or a translation
// along marker J's z axis; a part joined only by joints without motion moves rigidly with the part it is
// joined to, outward from ground (the assembly's markers); a part with no such path stays still.
// Each frame reports each part's pose and each force element's evaluated force and torque (DZ, VZ, AZ, WZ:
// translation and rotation of marker I along and about marker J's z, and their rates). Joint reactions are 0.
using System;
using System.Collections.Generic;

namespace INMotion2009
{
    internal class CSMRun
    {
        private CSMAssembly m_assembly;
        private Dictionary<string, CSMMarker> m_markers = new Dictionary<string, CSMMarker>();
        // Each moved part: the part it follows, and the joint's axis frame in that part.
        private List<Placement> m_order = new List<Placement>();

        private class Placement
        {
            public CSMPart Part, Follows;
            public double[] Axis;
            public List<string> Rotations = new List<string>(), Translations = new List<string>();
        }

        internal CSMRun(CSMAssembly assembly) { m_assembly = assembly; }

        internal int Run()
        {
            foreach (CSMMarker m in m_assembly.Markers) m_markers[m.FullName()] = m;
            foreach (CSMPart p in m_assembly.Parts)
            {
                p.FramePoses.Clear();
                foreach (CSMMarker m in p.Markers) m_markers[m.FullName()] = m;
            }
            Order();

            CSMSimulation sim = m_assembly.Simulation;
            m_assembly.FrameTimes.Clear();
            foreach (CSMJoint j in m_assembly.Joints) j.FrameValues.Clear();
            foreach (CSMForceTorqueGeneral f in m_assembly.ForceTorques) f.FrameValues.Clear();
            int n = (int)Math.Floor((sim.Tend - sim.Tstart) / sim.Hout + 1e-9);
            for (int i = 0; i <= n; i++)
            {
                double t = sim.Tstart + i * sim.Hout;
                Dictionary<CSMPart, double[]> poses = Poses(t);
                m_assembly.FrameTimes.Add(t);
                foreach (CSMPart p in m_assembly.Parts) p.FramePoses.Add(poses[p]);
                foreach (CSMJoint j in m_assembly.Joints) j.FrameValues.Add(new double[2]);
                foreach (CSMForceTorqueGeneral f in m_assembly.ForceTorques)
                    f.FrameValues.Add(new[] { Value(f.ForcezOnI, f, t), Value(f.TorquezOnI, f, t) });
            }
            return n + 1;
        }

        // Outward from ground: each joint that joins a placed body to an unplaced part places that part.
        private void Order()
        {
            HashSet<CSMPart> placed = new HashSet<CSMPart>();
            bool found = true;
            while (found)
            {
                found = false;
                foreach (CSMJoint j in m_assembly.Joints)
                {
                    CSMMarker mi = Marker(j.MarkerI), mj = Marker(j.MarkerJ);
                    if (mi == null || mj == null) continue;
                    bool iPlaced = mi.Part == null || placed.Contains(mi.Part), jPlaced = mj.Part == null || placed.Contains(mj.Part);
                    if (iPlaced == jPlaced) continue;
                    Placement p = new Placement { Part = iPlaced ? mj.Part : mi.Part, Follows = iPlaced ? mi.Part : mj.Part };
                    // marker J's frame, in the part followed, at the start
                    p.Axis = Mul(Inverse(Start(p.Follows)), Mul(Start(mj.Part), mj.MFf));
                    CSMRevoluteJoint r = j as CSMRevoluteJoint;
                    if (r != null) foreach (CSMRotationalMotion m in r.Rotations) p.Rotations.Add(m.Rotation);
                    CSMCylindricalJoint c = j as CSMCylindricalJoint;
                    if (c != null) foreach (CSMTranslationalMotion m in c.Translations) p.Translations.Add(m.Translation);
                    m_order.Add(p);
                    placed.Add(p.Part);
                    found = true;
                }
            }
        }

        private Dictionary<CSMPart, double[]> Poses(double t)
        {
            Dictionary<CSMPart, double[]> poses = new Dictionary<CSMPart, double[]>();
            foreach (CSMPart p in m_assembly.Parts) poses[p] = p.MFf;
            double t0 = m_assembly.Simulation.Tstart;
            foreach (Placement p in m_order)
            {
                double angle = 0, shift = 0;
                foreach (string e in p.Rotations) angle += Eval(e, t, null) - Eval(e, t0, null);
                foreach (string e in p.Translations) shift += Eval(e, t, null) - Eval(e, t0, null);
                double[] follows = p.Follows == null ? Identity() : poses[p.Follows];
                double[] motion = Mul(p.Axis, Mul(Turn(angle, shift), Inverse(p.Axis)));
                poses[p.Part] = Mul(follows, Mul(motion, Mul(Inverse(Start(p.Follows)), Start(p.Part))));
            }
            return poses;
        }

        private double Value(string expression, CSMForceTorqueGeneral f, double t)
        {
            if (string.IsNullOrEmpty(expression)) return 0;
            const double h = 1e-6;
            double[] now = Relative(f, t), before = Relative(f, t - h), after = Relative(f, t + h);
            Dictionary<string, double> v = new Dictionary<string, double>
            {
                { "DZ", now[0] }, { "AZ", now[1] },
                { "VZ", (after[0] - before[0]) / (2 * h) }, { "WZ", Angle(after[1] - before[1]) / (2 * h) },
            };
            return Eval(expression, t, v);
        }

        // Marker I's translation along, and rotation about, marker J's z axis.
        private double[] Relative(CSMForceTorqueGeneral f, double t)
        {
            Dictionary<CSMPart, double[]> poses = Poses(t);
            CSMMarker mi = Marker(f.MarkerI), mj = Marker(f.MarkerJ);
            double[] r = Mul(Inverse(World(mj, poses)), World(mi, poses));
            return new[] { r[11], Math.Atan2(r[4], r[0]) };
        }

        private double[] World(CSMMarker m, Dictionary<CSMPart, double[]> poses)
        {
            return m.Part == null ? m.MFf : Mul(poses[m.Part], m.MFf);
        }
        private CSMMarker Marker(string fullName)
        {
            CSMMarker m;
            return fullName != null && m_markers.TryGetValue(fullName, out m) ? m : null;
        }
        private static double[] Start(CSMPart p) { return p == null ? Identity() : p.MFf; }
        private static double Eval(string e, double t, Dictionary<string, double> v)
        {
            Dictionary<string, double> all = v == null ? new Dictionary<string, double>() : new Dictionary<string, double>(v);
            all["time"] = t;
            return CSMExpression.Evaluate(e, all);
        }
        private static double Angle(double a) { return Math.Atan2(Math.Sin(a), Math.Cos(a)); }

        #region 4x4 matrices, row by row

        private static double[] Identity() { return new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; }
        // A rotation by angle about z and a translation by shift along z.
        private static double[] Turn(double angle, double shift)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new double[] { c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, shift, 0, 0, 0, 1 };
        }
        private static double[] Mul(double[] a, double[] b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) r[4 * i + j] += a[4 * i + k] * b[4 * k + j];
            return r;
        }
        // The inverse of a rigid transformation.
        private static double[] Inverse(double[] a)
        {
            double[] r = Identity();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) r[4 * i + j] = a[4 * j + i];
                r[4 * i + 3] = -(a[i] * a[3] + a[4 + i] * a[7] + a[8 + i] * a[11]);
            }
            return r;
        }

        #endregion
    }
}
