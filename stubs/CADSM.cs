// Stand-in for the CADSM motion solver (namespace INMotion2009). It records the model the add-in hands it:
// the assembly, its parts and markers, joints, prescribed motions and force elements, and plays back the
// prescribed motions (CSMRun.cs). It computes no masses, gravity or constraint forces.
using System.Collections.Generic;

namespace INMotion2009
{
    public class INMotion2009Class
    {
        public bool Quitted { get; private set; }
        public CSMAssembly AddAssembly() { return new CSMAssembly(); }
        public void Quit() { Quitted = true; }
    }

    public class CSMAssembly
    {
        private int m_serial;
        public List<CSMMarker> Markers = new List<CSMMarker>();
        public List<CSMPart> Parts = new List<CSMPart>();
        public List<CSMJoint> Joints = new List<CSMJoint>();
        public List<CSMForceTorqueGeneral> ForceTorques = new List<CSMForceTorqueGeneral>();
        public CSMSimulation Simulation = new CSMSimulation();

        public string Name { get; set; }
        public double[] Gravity { get; set; }
        // A marker on ground.
        public CSMMarker AddMarker() { return Add(Markers, new CSMMarker(this, null)); }
        public CSMPart AddPart() { return Add(Parts, new CSMPart(this)); }
        public CSMRevoluteJoint AddRevoluteJoint() { return Add(Joints, new CSMRevoluteJoint()); }
        public CSMCylindricalJoint AddCylindricalJoint() { return Add(Joints, new CSMCylindricalJoint()); }
        public CSMPlanarJoint AddPlanarJoint() { return Add(Joints, new CSMPlanarJoint()); }
        public CSMSphericalJoint AddSphericalJoint() { return Add(Joints, new CSMSphericalJoint()); }
        public CSMPointInLineJoint AddPointInLineJoint() { return Add(Joints, new CSMPointInLineJoint()); }
        public CSMPointInPlaneJoint AddPointInPlaneJoint() { return Add(Joints, new CSMPointInPlaneJoint()); }
        public CSMLineInPlaneJoint AddLineInPlaneJoint() { return Add(Joints, new CSMLineInPlaneJoint()); }
        public CSMAngleJoint AddAngleJoint() { return Add(Joints, new CSMAngleJoint()); }
        public CSMForceTorqueGeneral AddForceTorqueGeneral() { return Add(ForceTorques, new CSMForceTorqueGeneral()); }
        public CSMSimulation SimulationParameters() { return Simulation; }

        internal int NextSerial() { return ++m_serial; }

        // Runs from Tstart to Tend in frames Hout apart; returns the number of frames.
        public int Simulate() { return new CSMRun(this).Run(); }
        internal List<double> FrameTimes = new List<double>();
        public double FrameTime(int frame) { return FrameTimes[frame]; }
        private static T Add<T, TBase>(List<TBase> list, T item) where T : TBase { list.Add(item); return item; }
    }

    public class CSMPart
    {
        private CSMAssembly m_assembly;
        internal CSMPart(CSMAssembly assembly) { m_assembly = assembly; }
        public List<CSMMarker> Markers = new List<CSMMarker>();
        public string Name { get; set; }
        // The part's pose in the assembly (row by row, metres).
        public double[] MFf { get; set; }
        internal List<double[]> FramePoses = new List<double[]>();
        // The part's pose at a frame of the last run.
        public double[] FrameMFf(int frame) { return FramePoses[frame]; }
        public CSMMarker AddMarker()
        {
            CSMMarker m = new CSMMarker(m_assembly, this);
            Markers.Add(m);
            return m;
        }
    }

    public class CSMMarker
    {
        private int m_serial;
        internal CSMMarker(CSMAssembly assembly, CSMPart part) { Part = part; m_serial = assembly.NextSerial(); }
        public CSMPart Part { get; private set; }
        public string Name { get; set; }
        // The marker's pose in its part, or in the assembly for a marker on ground.
        public double[] MFf { get; set; }
        // Unique in the assembly.
        public string FullName() { return (Part == null ? "Ground" : Part.Name) + "." + Name + "#" + m_serial; }
    }

    // The force along, and torque about, marker J's z axis that an element reported at each frame of the last run.
    public class CSMFrameResults
    {
        internal List<double[]> FrameValues = new List<double[]>();
        public double FrameForcez(int frame) { return FrameValues[frame][0]; }
        public double FrameTorquez(int frame) { return FrameValues[frame][1]; }
    }

    // Joint reactions are zero: the stand-in computes no dynamics.
    public class CSMJoint : CSMFrameResults
    {
        public string Name { get; set; }
        public string MarkerI { get; set; }
        public string MarkerJ { get; set; }
    }

    public class CSMRevoluteJoint : CSMJoint
    {
        public List<CSMRotationalMotion> Rotations = new List<CSMRotationalMotion>();
        public List<CSMAllowZRotation> ZRotations = new List<CSMAllowZRotation>();
        public CSMRotationalMotion AddRotation() { CSMRotationalMotion r = new CSMRotationalMotion(); Rotations.Add(r); return r; }
        public CSMAllowZRotation AllowZRotation() { CSMAllowZRotation z = new CSMAllowZRotation(); ZRotations.Add(z); return z; }
    }

    public class CSMCylindricalJoint : CSMRevoluteJoint
    {
        public List<CSMTranslationalMotion> Translations = new List<CSMTranslationalMotion>();
        public CSMTranslationalMotion AddTranslation() { CSMTranslationalMotion t = new CSMTranslationalMotion(); Translations.Add(t); return t; }
    }

    public class CSMPlanarJoint : CSMJoint { public double Offset { get; set; } }
    public class CSMSphericalJoint : CSMJoint { }
    public class CSMPointInLineJoint : CSMJoint { }
    public class CSMPointInPlaneJoint : CSMJoint { }
    public class CSMLineInPlaneJoint : CSMJoint { }
    public class CSMAngleJoint : CSMJoint { public double Angle { get; set; } }

    public class CSMRotationalMotion { public string Rotation { get; set; } }
    public class CSMTranslationalMotion { public string Translation { get; set; } }
    public class CSMAllowZRotation : CSMJoint { }

    public class CSMForceTorqueGeneral : CSMFrameResults
    {
        public string Name { get; set; }
        public string MarkerI { get; set; }
        public string MarkerJ { get; set; }
        public string ForcezOnI { get; set; }
        public string TorquezOnI { get; set; }
    }

    public class CSMSimulation
    {
        public double Tstart { get; set; }
        public double Tend { get; set; }
        public double Hout { get; set; }
        public double Hmin { get; set; }
        public double Hmax { get; set; }
        public double ErrorTolerance { get; set; }
    }
}
