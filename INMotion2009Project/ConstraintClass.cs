/*
 * Wraps one assembly constraint and turns it into a joint, its markers and optional motions and
 * force elements inside the CSMAssembly passed to ConvertConstraintToCADSMJoint. The constructor
 * stores the constraint's two entities, their occurrence wrappers and identifier strings. It then
 * derives one marker frame per entity: the identifier picks a Process*Entity method, which reads
 * EntityOne or EntityTwo and builds a frame whose origin and z axis come from that geometry, and
 * the frame is then moved into the occurrence's coordinates. ConvertConstraintToCADSMJoint creates
 * the two joint markers and dispatches on the joint type string to an Add*Joint method. Those
 * methods read the markers, the actuation property objects and the shared TransientGeometry in
 * m_OTG. Lengths are kept in centimeters until they reach CSM objects, where they are multiplied
 * by 0.01 to give meters.
 */
using System;

using System.Windows.Forms;
using Inventor;
using INMotion2009;

namespace INMotion2009Project
{
    /// <summary>
    /// Holds one constraint's data from construction until conversion. The marker and actuation
    /// setters must be filled before ConvertConstraintToCADSMJoint, because the conversion reads
    /// all of them.
    /// </summary>
    public class ConstraintClass
    {
        /// <summary>
        /// Position handed in by the caller; it is only exposed through Index and feeds no
        /// computation here.
        /// </summary>
        private int m_index;
        /// <summary>
        /// Source of EntityOne, EntityTwo and the Name used in force-element names; must be
        /// non-null because the constructor reads its Name at once.
        /// </summary>
        private AssemblyConstraint m_constraint;

        /// <summary>
        /// Occurrence wrappers of entity one and two. A null wrapper means no occurrence transform
        /// is applied and the entity's markers are created at assembly level.
        /// </summary>
        private OccurrenceClass m_occurrenceClass1;
        private OccurrenceClass m_occurrenceClass2;

        /// <summary>
        /// Joint created by the matching Add*Joint method, typed as object because its class
        /// differs per joint type. It stays null until AddCorrespondingCADSMJoint meets one of its
        /// eight known type strings.
        /// </summary>
        private object m_CADSMJointObject;
        /// <summary>
        /// Its BrowserNodeDefinition.Label names every joint and marker created here, so it must be
        /// non-null before conversion.
        /// </summary>
        private BrowserNode m_browserNode;
        private BrowserNode m_browserNode2;

        private string m_jointName;

        /// <summary>
        /// Matched exactly and case-sensitively in AddCorrespondingCADSMJoint; any other value
        /// creates no joint.
        /// </summary>
        private string m_jointType;

        /// <summary>
        /// Entity kind strings such as "Plane" or "Workpoint" that pick the geometry handler for
        /// entity one and two. In the point and line joints they also decide which marker becomes
        /// MarkerI.
        /// </summary>
        private string m_jointIdentifier1;
        private string m_jointIdentifier2;

        /// <summary>
        /// Set by ConvertConstraintToCADSMJoint and read by every Add*Joint method, which therefore
        /// depend on that call having run first.
        /// </summary>
        private CSMMarker aJointMarker1;
        private CSMMarker aJointMarker2;

        private string m_offset;
        /// <summary>
        /// Used, with no unit conversion, as the Angle of an angle joint.
        /// </summary>
        private double m_offsetValue;

        private string m_constraintName;


        /// <summary>
        /// Frames of entity one and two computed in the constructor and expressed in their
        /// occurrence's coordinates when a wrapper exists; lengths stay in centimeters.
        /// </summary>
        private Matrix m_marker1Transformationf;
        private Matrix m_marker2Transformationf;

        /// <summary>
        /// Supplied from outside. ConvertConstraintToCADSMJoint writes the joint markers into both
        /// objects, so they must be non-null by then.
        /// </summary>
        private MarkerClass m_entity1MarkerClass;
        private MarkerClass m_entity2MarkerClass;

        /// <summary>
        /// Target assembly set by ConvertConstraintToCADSMJoint. Every joint adder, assembly-level
        /// marker and force element created here is added to it.
        /// </summary>
        private CSMAssembly aAssembly;

        /// <summary>
        /// TransientGeometry used to create every matrix, vector and point in this class; set in
        /// the constructor before any frame is built.
        /// </summary>
        private TransientGeometry m_OTG;

        //Actuation------------
        private RotationClass m_rotationClass;
        /// <summary>
        /// Motion settings. A non-null rotation object adds a rotational motion to revolute and
        /// cylindrical joints, while translation is read only for cylindrical joints. A null value
        /// skips that motion.
        /// </summary>
        private TranslationClass m_translationClass;


        /// <summary>
        /// Each non-null property object makes the joint adder create one general force-torque
        /// element whose z equation comes from that object. Force and linear spring or damper apply
        /// only to cylindrical joints; torque and rotary spring or damper apply to revolute and
        /// cylindrical joints.
        /// </summary>
        private ForcePropertyClass m_forcePropertyClass;
        private TorquePropertyClass m_torquePropertyClass;
        private LinearSpringPropertyClass m_linearSpringPropertyClass;
        private LinearDamperPropertyClass m_linearDamperPropertyClass;
        private RotarySpringPropertyClass m_rotarySpringPropertyClass;
        private RotaryDamperPropertyClass m_rotaryDamperPropertyClass;

        /// <summary>
        /// Created lazily by GetGraphPlotDetailsClass; the getter below returns null until that
        /// method has run once.
        /// </summary>
        private GraphPlotDetailsClass m_graphPlotDetailsClass;

        /// <summary>
        /// Last motion objects made by AddRotationToJoint and AddTranslationToJoint, exposed
        /// through the CSMRotationalMotion and CSMTranslationalMotion properties.
        /// </summary>
        private CSMRotationalMotion aRotationalMotion;
        private CSMTranslationalMotion aTranslationalMotion;

        /// <summary>
        /// When true, revolute and cylindrical joints get an extra z-rotation element with its own
        /// marker pair.
        /// </summary>
        private bool m_allowZRotation;

        //****************************************************************************************
        #region "Region: Accessors"
        public int Index { get { return m_index; } }
        public AssemblyConstraint Constraint { get { return m_constraint; } }

        public OccurrenceClass OccurrenceClass1 { get { return m_occurrenceClass1; } set { m_occurrenceClass1 = value; } }
        public OccurrenceClass OccurrenceClass2 { get { return m_occurrenceClass2; } set { m_occurrenceClass2 = value; } }

        public object CADSMJointObject { get { return m_CADSMJointObject; } }
        public BrowserNode BrowserNode { get { return m_browserNode; } }
        public BrowserNode BrowserNode2 { get { return m_browserNode2; } }

        public string JointName { get { return m_jointName; } }
        public string JointIdentifier1 { get { return m_jointIdentifier1; } }
        public string JointIdentifier2 { get { return m_jointIdentifier2; } }

        public string JointType { get { return m_jointType; } }

        public string ConstraintName { get { return m_constraintName; } set { m_constraintName = value; } }

        public RotationClass RotationClass { get { return m_rotationClass; } set { m_rotationClass = value; } }
        public TranslationClass TranslationClass { get { return m_translationClass; } set { m_translationClass = value; } }

        public ForcePropertyClass ForcePropertyClass { get { return m_forcePropertyClass; } set { m_forcePropertyClass = value; } }
        public TorquePropertyClass TorquePropertyClass { get { return m_torquePropertyClass; } set { m_torquePropertyClass = value; } }

        public LinearSpringPropertyClass LinearSpringPropertyClass { get { return m_linearSpringPropertyClass; } set { m_linearSpringPropertyClass = value; } }
        public LinearDamperPropertyClass LinearDamperPropertyClass { get { return m_linearDamperPropertyClass; } set { m_linearDamperPropertyClass = value; } }
        public RotarySpringPropertyClass RotarySpringPropertyClass { get { return m_rotarySpringPropertyClass; } set { m_rotarySpringPropertyClass = value; } }
        public RotaryDamperPropertyClass RotaryDamperPropertyClass { get { return m_rotaryDamperPropertyClass; } set { m_rotaryDamperPropertyClass = value; } }

        public Matrix Marker1Transformationf { get { return m_marker1Transformationf; } }
        public Matrix Marker2Transformationf { get { return m_marker2Transformationf; } }

        public MarkerClass Entity1MarkerClass { get { return m_entity1MarkerClass; } set { m_entity1MarkerClass = value; } }
        public MarkerClass Entity2MarkerClass { get { return m_entity2MarkerClass; } set { m_entity2MarkerClass = value; } }

        //GraphPlotDetailsClass getter
        public GraphPlotDetailsClass GraphPlotDetailsClass { get { return m_graphPlotDetailsClass; } }

        public CSMRotationalMotion CSMRotationalMotion { get { return aRotationalMotion; } }
        public CSMTranslationalMotion CSMTranslationalMotion{ get { return aTranslationalMotion; } }
        public bool AllowZRotation { get { return m_allowZRotation; } set { m_allowZRotation = value; } }
        #endregion
        //****************************************************************************************
        public ConstraintClass(int _index, AssemblyConstraint _constraint, OccurrenceClass _occurrenceClass1, OccurrenceClass _occurrenceClass2, BrowserNode _browserNode, BrowserNode _browserNode2, string _jointName, string _jointType, string _jointIdentifier1, string _jointIdentifier2, string _offset, double _offsetValue)
        {
            m_index = _index;
            m_constraint = _constraint;
            m_occurrenceClass1 = _occurrenceClass1;
            m_occurrenceClass2 = _occurrenceClass2;

            m_browserNode = _browserNode;
            m_browserNode2 = _browserNode2;

            m_jointName = _jointName;
            m_jointType = _jointType;

            m_jointIdentifier1 = _jointIdentifier1;
            m_jointIdentifier2 = _jointIdentifier2;

            m_offset = _offset;
            m_offsetValue = _offsetValue;

            // Reads Name immediately, so a null constraint throws here before any other setup.
            m_constraintName = m_constraint.Name;

            // Must come before SetEntityTransformationFandf, because every frame builder creates
            // its matrices and vectors through m_OTG.
            m_OTG = InventorButton.InventorApplication.TransientGeometry;

            // Computes both marker frames right away, so EntityOne and EntityTwo must already be
            // of the kinds named by the two identifier strings.
            SetEntityTransformationFandf();
        }

        //Set transformation f and f of markers and their occurrences.
        private void SetEntityTransformationFandf()
        {
            // Any exception from the geometry reads, such as a cast failing when an identifier
            // does not match the entity's real type, is shown in a message box. The constructor
            // still completes, and the matrix fields keep whatever values had been assigned before
            // the throw.
            try
            {
                m_marker1Transformationf = m_OTG.CreateMatrix();
                m_marker2Transformationf = m_OTG.CreateMatrix();

                // At this point both frames are in assembly coordinates and centimeters.
                m_marker1Transformationf = GetEntityTransformationFFromIdentifier(m_jointIdentifier1, 1);
                m_marker2Transformationf = GetEntityTransformationFFromIdentifier(m_jointIdentifier2, 2);

                // The frame is moved into an occurrence's coordinates by the inverse of that
                // occurrence's transform only when a wrapper exists; otherwise it stays in
                // assembly coordinates.
                if (m_occurrenceClass1 != null)
                {
                    GetCommonEntityTransformationf(ref m_marker1Transformationf, m_occurrenceClass1.Occurrence);
                }
                if (m_occurrenceClass2 != null)
                {
                    GetCommonEntityTransformationf(ref m_marker2Transformationf, m_occurrenceClass2.Occurrence);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return;
            }
        }

        public void ConvertConstraintToCADSMJoint(CSMAssembly _aAssembly)
        {
            // Kept in a field for the adders called below and for the actuation methods they call
            // in turn.
            aAssembly = _aAssembly;

            //Get Joint markers on CADSM environment.
            //This function call must be before calling "AddCorrespondingCADSMJoint"

            aJointMarker1 = this.GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "MarkerI");
            // Each call rebuilds the frame from the entity geometry instead of reusing
            // Marker1Transformationf. It names the marker with the browser label plus the given
            // suffix.
            aJointMarker2 = this.GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "MarkerJ");

            // Throws if Entity1MarkerClass or Entity2MarkerClass was not assigned before this
            // call.
            m_entity1MarkerClass.CADSMMarker = aJointMarker1;
            m_entity2MarkerClass.CADSMMarker = aJointMarker2;

            //Add corresponding CADSM joint on CADSM environment.
            AddCorrespondingCADSMJoint();
        }

        //Get transformation F from identifier string and entity identifier (1 or 2)
        private Matrix GetEntityTransformationFFromIdentifier(string _jointIdentifier, int _entityIdentifier)
        {
            // Returned as created when the identifier matches no case, so an unknown or misspelled
            // identifier yields this plain matrix rather than an error.
            Matrix entityTransformationF = m_OTG.CreateMatrix();
            //Caution!
            switch (_jointIdentifier)
            {
                // Each handler casts the chosen entity to the type its name implies and throws
                // InvalidCastException when the real type differs.
                case "Plane":
                    entityTransformationF = ProcessPlaneEntity(_entityIdentifier);
                    break;
                case "Cyl":
                    entityTransformationF = ProcessCylEntity(_entityIdentifier);
                    break;
                case "Sph":
                    entityTransformationF = ProcessSphEntity(_entityIdentifier);
                    break;
                case "EdgeCircular":
                    entityTransformationF = ProcessEdgeCircularEntity(_entityIdentifier);
                    break;
                case "EdgeLinear":
                    entityTransformationF = ProcessEdgeLinearEntity(_entityIdentifier);
                    break;
                case "Workplane":
                    entityTransformationF = ProcessWorkPlaneEntity(_entityIdentifier);
                    break;
                case "Workaxis":
                    entityTransformationF = ProcessWorkAxisEntity(_entityIdentifier);
                    break;
                case "Workpoint":
                    entityTransformationF = ProcessWorkPointEntity(_entityIdentifier);
                    break;
                case "Cone":
                    entityTransformationF = ProcessConeEntity(_entityIdentifier);
                    break;
                default:
                    break;
            }
            return entityTransformationF;
        }

        private void SetTransformationFFromIdentifier(string _jointIdentifier, int _entityIdentifier)
        {
            // Runs the same handlers as GetEntityTransformationFFromIdentifier but discards their
            // matrices, so no field changes.
            switch (_jointIdentifier)
            {
                case "Plane":
                    ProcessPlaneEntity(_entityIdentifier);
                    break;
                case "Cyl":
                    ProcessCylEntity(_entityIdentifier);
                    break;
                case "Sph":
                    ProcessSphEntity(_entityIdentifier);
                    break;
                case "EdgeCircular":
                    ProcessEdgeCircularEntity(_entityIdentifier);
                    break;
                case "EdgeLinear":
                    ProcessEdgeLinearEntity(_entityIdentifier);
                    break;
                case "Workplane":
                    ProcessWorkPlaneEntity(_entityIdentifier);
                    break;
                case "Workaxis":
                    ProcessWorkAxisEntity(_entityIdentifier);
                    break;
                case "Workpoint":
                    ProcessWorkPointEntity(_entityIdentifier);
                    break;
                case "Cone":
                    ProcessConeEntity(_entityIdentifier);
                    break;
                default:
                    break;
            }
        }


        //Get transformation F of PlaneSurface entity.
        private Matrix ProcessPlaneEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Face iFaceEntity = null;
            // Entity identifier 1 reads EntityOne; any other value, not only 2, reads EntityTwo.
            // All Process*Entity methods below select the entity the same way.
            if (_entityIdentifier == 1)
            {
                iFaceEntity = (Face)m_constraint.EntityOne;

                //Caution: Should use _isParamReversed variable to setup right normal direction, 
                bool _isParamReversed = iFaceEntity.IsParamReversed;

                // IsParamReversed makes GetPlaneSurfaceMarkerTransformationF flip the plane
                // normal, so the z axis follows the face's orientation rather than the raw plane
                // geometry.
                entityTransformationF = GetPlaneSurfaceMarkerTransformationF((Plane)iFaceEntity.Geometry, _isParamReversed);
            }
            else
            {
                iFaceEntity = (Face)m_constraint.EntityTwo;

                //Caution: Should use _isParamReversed variable to setup right normal direction, 
                bool _isParamReversed = iFaceEntity.IsParamReversed;

                entityTransformationF = GetPlaneSurfaceMarkerTransformationF((Plane)iFaceEntity.Geometry, _isParamReversed);
            }
            return entityTransformationF;
        }
        //Get transformation F of Cylindrical entity.
        private Matrix ProcessCylEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Face iFaceEntity = null;
            if (_entityIdentifier == 1)
            {
                iFaceEntity = (Face)m_constraint.EntityOne;
                // The face geometry must be a Cylinder, or the cast throws.
                entityTransformationF = GetCylindricalSurfaceMarkerTransformationF((Cylinder)iFaceEntity.Geometry);
            }
            else
            {
                iFaceEntity = (Face)m_constraint.EntityTwo;
                entityTransformationF = GetCylindricalSurfaceMarkerTransformationF((Cylinder)iFaceEntity.Geometry);
            }
            return entityTransformationF;
        }
        //Get transformation F of Conical entity.
        private Matrix ProcessConeEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Face iFaceEntity = null;
            if (_entityIdentifier == 1)
            {
                iFaceEntity = (Face)m_constraint.EntityOne;
                // The face geometry must be a Cone; the frame is built the same way as for a
                // cylinder.
                entityTransformationF = GetConicalSurfaceMarkerTransformationF((Cone)iFaceEntity.Geometry);
            }
            else
            {
                iFaceEntity = (Face)m_constraint.EntityTwo;
                entityTransformationF = GetConicalSurfaceMarkerTransformationF((Cone)iFaceEntity.Geometry);
            }
            return entityTransformationF;
        }

        //Get transformation F of Spherical entity.
        private Matrix ProcessSphEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Face iFaceEntity = null;
            if (_entityIdentifier == 1)
            {
                iFaceEntity = (Face)m_constraint.EntityOne;
                // The face geometry must be a Sphere, whose frame comes from two surface points
                // instead of an axis.
                entityTransformationF = GetSphericalSurfaceMarkerTransformationF((Sphere)iFaceEntity.Geometry);
            }
            else
            {
                iFaceEntity = (Face)m_constraint.EntityTwo;
                entityTransformationF = GetSphericalSurfaceMarkerTransformationF((Sphere)iFaceEntity.Geometry);
            }
            return entityTransformationF;
        }

        //Get transformation F of Circular entity edge.
        private Matrix ProcessEdgeCircularEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Edge iEdgeEntity = null;
            if (_entityIdentifier == 1)
            {
                iEdgeEntity = (Edge)m_constraint.EntityOne;
                // Only full circles and 3D arcs are handled. Any other edge geometry leaves the
                // plain matrix from CreateMatrix unchanged.
                if (iEdgeEntity.GeometryType == ObjectTypeEnum.kCircleObject)
                {
                    entityTransformationF = GetEdgeCircularMarkerTransformationF((Circle)iEdgeEntity.Geometry);
                }
                else if (iEdgeEntity.GeometryType == ObjectTypeEnum.kArc3dObject)
                {
                    entityTransformationF = GetEdgeCircularArc3dMarkerTransformationF((Arc3d)iEdgeEntity.Geometry);
                }
            }
            else
            {
                iEdgeEntity = (Edge)m_constraint.EntityTwo;
                if (iEdgeEntity.GeometryType == ObjectTypeEnum.kCircleObject)
                {
                    entityTransformationF = GetEdgeCircularMarkerTransformationF((Circle)iEdgeEntity.Geometry);
                }
                else if (iEdgeEntity.GeometryType == ObjectTypeEnum.kArc3dObject)
                {
                    entityTransformationF = GetEdgeCircularArc3dMarkerTransformationF((Arc3d)iEdgeEntity.Geometry);
                }
            }
            return entityTransformationF;
        }

        //Get transformation F of Linear entity edge.
        private Matrix ProcessEdgeLinearEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            Edge iEdgeEntity = null;
            if (_entityIdentifier == 1)
            {
                iEdgeEntity = (Edge)m_constraint.EntityOne;
                // The edge itself is passed rather than its geometry, because its frame comes from
                // the edge's own evaluator at curve parameters 0 and 1.
                entityTransformationF = GetEdgeLinearMarkerTransformationF(iEdgeEntity);
            }
            else
            {
                iEdgeEntity = (Edge)m_constraint.EntityTwo;

                entityTransformationF = GetEdgeLinearMarkerTransformationF(iEdgeEntity);
            }
            return entityTransformationF;
        }

        //Get transformation F of WorkPlane entity.
        private Matrix ProcessWorkPlaneEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            WorkPlane iWorkPlaneEntity = null;
            if (_entityIdentifier == 1)
            {
                iWorkPlaneEntity = (WorkPlane)m_constraint.EntityOne;
                // Uses the work plane's Plane geometry. No reversal flag is read here, unlike the
                // planar-face case.
                entityTransformationF = GetWorkPlaneMarkerTransformationF(iWorkPlaneEntity.Plane);
            }
            else
            {
                iWorkPlaneEntity = (WorkPlane)m_constraint.EntityTwo;
                entityTransformationF = GetWorkPlaneMarkerTransformationF(iWorkPlaneEntity.Plane);
            }
            return entityTransformationF;
        }

        //Get transformation F of WorkAxis entity.
        private Matrix ProcessWorkAxisEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            WorkAxis iWorkAxisEntity = null;
            if (_entityIdentifier == 1)
            {
                iWorkAxisEntity = (WorkAxis)m_constraint.EntityOne;
                // The work axis' Line supplies both the origin and the z direction.
                entityTransformationF = GetWorkAxisMarkerTransformationF(iWorkAxisEntity.Line);
            }
            else
            {
                iWorkAxisEntity = (WorkAxis)m_constraint.EntityTwo;
                entityTransformationF = GetWorkAxisMarkerTransformationF(iWorkAxisEntity.Line);
            }
            return entityTransformationF;
        }

        //Get transformation F of WorkPoint entity.
        private Matrix ProcessWorkPointEntity(int _entityIdentifier)
        {
            Matrix entityTransformationF = m_OTG.CreateMatrix();

            WorkPoint iWorkPointEntity = null;
            if (_entityIdentifier == 1)
            {
                iWorkPointEntity = (WorkPoint)m_constraint.EntityOne;
                // The occurrence is passed so the frame can start from that occurrence's
                // transformation; a null wrapper yields a translation-only frame.
                entityTransformationF = GetWorkPointMarkerTransformationF(iWorkPointEntity.Point, m_occurrenceClass1 == null ? null : m_occurrenceClass1.Occurrence);
            }
            else
            {
                iWorkPointEntity = (WorkPoint)m_constraint.EntityTwo;
                entityTransformationF = GetWorkPointMarkerTransformationF(iWorkPointEntity.Point, m_occurrenceClass2 == null ? null : m_occurrenceClass2.Occurrence);
            }
            return entityTransformationF;
        }

        //Get transformation F of FaceEntity - PlaneSurface
        private Matrix GetPlaneSurfaceMarkerTransformationF(Plane entity, bool _isParamReversed)
        {
            Point entity_MainPoint = entity.RootPoint;
            Vector entity_z = entity.Normal.AsVector();

            //If _isParamReversed is true, then set -z axis for normal direction.
            if (_isParamReversed)
            {
                // Flipping before the frame is built also flips y, since y is computed later as z
                // × x.
                entity_z.ScaleBy(-1.0);
            }

            //A point on the entity, which sets the marker's x axis
            SurfaceEvaluator geometryEvaluator = entity.Evaluator;

            // Parameter pair (u, v) = (0, 1): the offset of that surface point from RootPoint sets
            // the x axis.
            double[] paramArray = new double[2];
            paramArray.SetValue(0, 0);
            paramArray.SetValue(1, 1);

            double[] paramPoint = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray, ref paramPoint);

            Matrix constraintMarkerTransformationf;
            constraintMarkerTransformationf = GetCommonEntityTransformationF(entity_MainPoint, paramPoint, entity_z);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of FaceEntity - CylindricalSurface
        private Matrix GetCylindricalSurfaceMarkerTransformationF(Cylinder entity)
        {
            // BasePoint becomes the origin and the axis vector becomes z.
            Point entity_MainPoint = entity.BasePoint;
            Vector entity_z = entity.AxisVector.AsVector();


            //Get 0,0 and n,0 inFormation
            SurfaceEvaluator geometryEvaluator = entity.Evaluator;

            // (u, v) = (0, 0) gives a surface point, and the vector from BasePoint to it becomes
            // x.
            double[] paramArray = new double[2];
            paramArray.SetValue(0, 0);
            paramArray.SetValue(0, 1);

            double[] paramPoint = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray, ref paramPoint);

            Matrix constraintMarkerTransformationf;
            constraintMarkerTransformationf = GetCommonEntityTransformationF(entity_MainPoint, paramPoint, entity_z);
            return constraintMarkerTransformationf;
        }
        //Get transformation F of FaceEntity - ConicalSurface
        private Matrix GetConicalSurfaceMarkerTransformationF(Cone entity)
        {
            // Built the same way as the cylinder frame, from BasePoint, AxisVector and the surface
            // point at (0, 0).
            Point entity_MainPoint = entity.BasePoint;
            Vector entity_z = entity.AxisVector.AsVector();


            //Get 0,0 and n,0 inFormation
            SurfaceEvaluator geometryEvaluator = entity.Evaluator;

            double[] paramArray = new double[2];
            paramArray.SetValue(0, 0);
            paramArray.SetValue(0, 1);

            double[] paramPoint = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray, ref paramPoint);

            Matrix constraintMarkerTransformationf;
            constraintMarkerTransformationf = GetCommonEntityTransformationF(entity_MainPoint, paramPoint, entity_z);
            return constraintMarkerTransformationf;
        }

        //Get transformation F of FaceEntity - SphericalSurface
        private Matrix GetSphericalSurfaceMarkerTransformationF(Sphere entity)
        {
            // The center becomes the origin. A sphere has no axis property, so its directions come
            // from two evaluated surface points.
            Point entity_MainPoint = entity.CenterPoint;

            //Get local z-axis of the spherical marker.
            SurfaceEvaluator geometryEvaluator = entity.Evaluator;

            // (u, v) = (0, 0); the unit vector from the center to this point is entity_z.
            double[] paramArray0 = new double[2];
            paramArray0.SetValue(0, 0);
            paramArray0.SetValue(0, 1);

            double[] paramPoint0 = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray0, ref paramPoint0);

            double gap0X = paramPoint0[0] - entity_MainPoint.X;
            double gap0Y = paramPoint0[1] - entity_MainPoint.Y;
            double gap0Z = paramPoint0[2] - entity_MainPoint.Z;
            Vector entity_z = m_OTG.CreateVector(gap0X, gap0Y, gap0Z);
            entity_z.Normalize();


            //Get local x-axis of the spherical marker.
            double[] paramArray1 = new double[2];
            // 1.570796327 is about π/2, so (π/2, 0) gives a second surface point whose direction
            // from the center becomes temp_x.
            paramArray1.SetValue(1.570796327, 0);
            paramArray1.SetValue(0, 1);

            double[] paramPoint1 = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray1, ref paramPoint1);

            double gap1X = paramPoint1[0] - entity_MainPoint.X;
            double gap1Y = paramPoint1[1] - entity_MainPoint.Y;
            double gap1Z = paramPoint1[2] - entity_MainPoint.Z;
            Vector temp_x = m_OTG.CreateVector(gap1X, gap1Y, gap1Z);
            temp_x.Normalize();


            //Get local y-axis of the spherical marker.
            Vector temp_y = temp_x.CrossProduct(entity_z);
            temp_y.Normalize();


            Matrix constraintMarkerTransformationf = m_OTG.CreateMatrix();
            // entity_z goes into the x-axis slot and temp_x into the z-axis slot. The matrix's x
            // column therefore points to the (0, 0) point, and its z column points to the (π/2, 0)
            // point.
            constraintMarkerTransformationf.SetCoordinateSystem(entity_MainPoint, entity_z, temp_y, temp_x);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of EdgeCircularEntity
        private Matrix GetEdgeCircularMarkerTransformationF(Circle circle)
        {
            Point entity_MainPoint = circle.Center;
            Vector entity_z = circle.Normal.AsVector();

            //A point on the entity, which sets the marker's x axis
            CurveEvaluator geometryEvaluator = circle.Evaluator;

            // Curve parameter 0 gives the point whose direction from the center becomes x.
            double[] paramArray = new double[1];
            paramArray.SetValue(0, 0);

            double[] paramPoint = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray, ref paramPoint);

            double gapX = paramPoint[0] - entity_MainPoint.X;
            double gapY = paramPoint[1] - entity_MainPoint.Y;
            double gapZ = paramPoint[2] - entity_MainPoint.Z;
            Vector temp_x = m_OTG.CreateVector(gapX, gapY, gapZ);

            temp_x.Normalize();
            // y = normal × x. The normal is a unit vector and x lies in the circle's plane, so y
            // is already unit length. Example: center (1,0,0), point (3,0,0) and normal (0,0,1)
            // give x = (1,0,0) and y = (0,1,0).
            Vector temp_y = entity_z.CrossProduct(temp_x);

            Matrix constraintMarkerTransformationf = m_OTG.CreateMatrix();
            constraintMarkerTransformationf.SetCoordinateSystem(entity_MainPoint, temp_x, temp_y, entity_z);

            return constraintMarkerTransformationf;
        }

        /// <summary>
        /// Same construction as the circle frame, using the arc's center, its normal and its point
        /// at curve parameter 0.
        /// </summary>
        private Matrix GetEdgeCircularArc3dMarkerTransformationF(Arc3d _arc3d)
        {
            Point entity_MainPoint = _arc3d.Center;
            Vector entity_z = _arc3d.Normal.AsVector();

            //A point on the entity, which sets the marker's x axis
            CurveEvaluator geometryEvaluator = _arc3d.Evaluator;

            double[] paramArray = new double[1];
            paramArray.SetValue(0, 0);

            double[] paramPoint = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray, ref paramPoint);

            double gapX = paramPoint[0] - entity_MainPoint.X;
            double gapY = paramPoint[1] - entity_MainPoint.Y;
            double gapZ = paramPoint[2] - entity_MainPoint.Z;
            Vector temp_x = m_OTG.CreateVector(gapX, gapY, gapZ);

            temp_x.Normalize();
            Vector temp_y = entity_z.CrossProduct(temp_x);

            Matrix constraintMarkerTransformationf = m_OTG.CreateMatrix();
            constraintMarkerTransformationf.SetCoordinateSystem(entity_MainPoint, temp_x, temp_y, entity_z);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of EdgeLinearEntity
        private Matrix GetEdgeLinearMarkerTransformationF(Edge edgeLinear)
        {
            // Points at curve parameters 0 and 1 fix the origin and the z direction. For example,
            // points (0,0,0) and (0,0,2) give origin (0,0,0) and z = (0,0,1).
            // GetCommonNormalRootPointTransformationF then chooses x and y.
            CurveEvaluator geometryEvaluator = edgeLinear.Evaluator;

            double[] paramArray0 = new double[1];
            paramArray0.SetValue(0, 0);
            double[] paramPoint0 = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray0, ref paramPoint0);

            Point entity_MainPoint = this.m_OTG.CreatePoint(paramPoint0[0], paramPoint0[1], paramPoint0[2]);

            double[] paramArray1 = new double[1];
            paramArray1.SetValue(1, 0);
            double[] paramPoint1 = new double[3];
            geometryEvaluator.GetPointAtParam(ref paramArray1, ref paramPoint1);

            double gapX = paramPoint1[0] - paramPoint0[0];
            double gapY = paramPoint1[1] - paramPoint0[1];
            double gapZ = paramPoint1[2] - paramPoint0[2];
            Vector vectorZ = m_OTG.CreateVector(gapX, gapY, gapZ);
            vectorZ.Normalize();

            Matrix constraintMarkerTransformationf = this.GetCommonNormalRootPointTransformationF(vectorZ, entity_MainPoint);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of WorkplaneEntity
        private Matrix GetWorkPlaneMarkerTransformationF(Plane entity)
        {
            // Only an origin and a normal are known, so the in-plane x and y axes are chosen by
            // GetCommonNormalRootPointTransformationF.
            Point entity_MainPoint = entity.RootPoint;
            Vector vectorZ = entity.Normal.AsVector();

            Matrix constraintMarkerTransformationf = GetCommonNormalRootPointTransformationF(vectorZ, entity_MainPoint);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of WorkaxisEntity
        private Matrix GetWorkAxisMarkerTransformationF(Line line)
        {
            // Same approach, using the line's RootPoint as origin and its Direction as z.
            Point entity_MainPoint = line.RootPoint;
            Vector vectorZ = line.Direction.AsVector();

            Matrix constraintMarkerTransformationf = GetCommonNormalRootPointTransformationF(vectorZ, entity_MainPoint);

            return constraintMarkerTransformationf;
        }

        //Get transformation F of WorkpointEntity
        private Matrix GetWorkPointMarkerTransformationF(Point point, ComponentOccurrence occurrence)
        {
            // The point's coordinates become the frame's translation; despite its name, this
            // vector is never used as an axis.
            Vector vectorZ = m_OTG.CreateVector(point.X, point.Y, point.Z);

            Matrix constraintMarkerTransformationf;
            if (occurrence == null)
            {
                constraintMarkerTransformationf = m_OTG.CreateMatrix();
                constraintMarkerTransformationf.SetTranslation(vectorZ, false);
            }
            else
            {
                // With an occurrence, the frame starts from the occurrence's Transformation and
                // keeps its rotation. Only the translation is replaced by the work point's
                // coordinates.
                constraintMarkerTransformationf = occurrence.Transformation;

                constraintMarkerTransformationf.SetTranslation(vectorZ, false);

            }
            return constraintMarkerTransformationf;
        }

        //Add joint corresponding to constraint jointtype on CADSM environment.
        public void AddCorrespondingCADSMJoint()
        {
            // Each joint adder reads aAssembly, both joint markers and m_browserNode, so the steps
            // of ConvertConstraintToCADSMJoint must come first. An unknown type adds nothing and
            // leaves CADSMJointObject as it was.
            switch (m_jointType)
            {
                case "Revolute":
                    AddRevoluteJoint();
                    break;

                case "Cylindrical":
                    AddCylindricalJoint();
                    break;

                case "Planar":
                    AddPlanarJoint();
                    break;

                case "Spherical":
                    AddSphericalJoint();
                    break;

                case "PointInLine":
                    AddPointInLineJoint();
                    break;

                case "PointInPlane":
                    AddPointInPlaneJoint();
                    break;

                case "LineInPlane":
                    AddLineInPlaneJoint();
                    break;

                case "Angle":
                    AddAngleJoint();
                    break;

                default:
                    break;
            }
        }

        //Add CADSM RevoluteJoint.
        private void AddRevoluteJoint()
        {
            CSMRevoluteJoint aJoint = (CSMRevoluteJoint)aAssembly.AddRevoluteJoint();
            // The joint is named by the browser label alone, while its markers get the label plus
            // a suffix.
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;
            aJoint.MarkerI = aJointMarker1.FullName();
            aJoint.MarkerJ = aJointMarker2.FullName();

            m_CADSMJointObject = aJoint;


            //Add rotation to CADSM RevoluteJoint.
            if (m_rotationClass != null)
            {
                // Optional extras are added in this order: motion, torque, rotary spring, rotary
                // damper, then z-rotation. Each is skipped when its setting is null or false.
                AddRotationToJoint(aJoint);
            }

            //Add torque to CADSM RevoluteJoint.
            if (m_torquePropertyClass != null)
            {
                this.AddTorque();
            }

            //Add rotary spring to CADSM RevoluteJoint.
            if (m_rotarySpringPropertyClass != null)
            {
                this.AddRotarySpring();
            }
            //Add rotary damper to CADSM RevoluteJoint.
            if (m_rotaryDamperPropertyClass != null)
            {
                this.AddRotaryDamper();
            }

            //Add AddZRotation constraint to CADSM RevoluteJoint.
            if (m_allowZRotation)
            {
                this.AddAllowZRotationJoint(aJoint);
            }
        }

        //Add CADSM CylindricalJoint.
        private void AddCylindricalJoint()
        {
            // A cylindrical joint accepts every extra a revolute joint does, plus a translation, a
            // force, and linear spring and damper elements.
            CSMCylindricalJoint aJoint = (CSMCylindricalJoint)aAssembly.AddCylindricalJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;
            aJoint.MarkerI = aJointMarker1.FullName();
            aJoint.MarkerJ = aJointMarker2.FullName();

            m_CADSMJointObject = aJoint;

            //Add Rotation.
            if (m_rotationClass != null)
            {
                AddRotationToJoint(aJoint);
            }
            //Add translation.
            if (m_translationClass != null)
            {
                AddTranslationToJoint(aJoint);
            }

            //Add force to CADSM CylindricalJoint.
            if (m_forcePropertyClass != null)
            {
                this.AddForce();
            }
            //Add linear spring to CADSM CylindricalJoint.
            if (m_linearSpringPropertyClass != null)
            {
                this.AddLinearSpring();
            }
            //Add linear damper to CADSM CylindricalJoint.
            if (m_linearDamperPropertyClass != null)
            {
                this.AddLinearDamper();
            }

            //Add torque to CADSM CylindricalJoint.
            if (m_torquePropertyClass != null)
            {
                this.AddTorque();
            }
            //Add rotary spring to CADSM CylindricalJoint.
            if (m_rotarySpringPropertyClass != null)
            {
                this.AddRotarySpring();
            }
            //Add rotary damper to CADSM CylindricalJoint.
            if (m_rotaryDamperPropertyClass != null)
            {
                this.AddRotaryDamper();
            }

            //Add AddZRotation constraint to CADSM CylindricalJoint.
            if (m_allowZRotation)
            {
                this.AddAllowZRotationJoint(aJoint);
            }
        }

        //Add CADSM PlanarJoint.
        private void AddPlanarJoint()
        {
            CSMPlanarJoint aJoint = (CSMPlanarJoint)aAssembly.AddPlanarJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;

            //Offset value should 0, if not Inventor Assembly is not moving.
            double zValue = GetDistanceZForConstraintMarkers();
            if (zValue != 0)
            {
                aJoint.Offset = zValue;
            }
            aJoint.MarkerI = aJointMarker1.FullName();
            aJoint.MarkerJ = aJointMarker2.FullName();

            m_CADSMJointObject = aJoint;
        }

        //Add CADSM SphericalJoint.
        private void AddSphericalJoint()
        {
            CSMSphericalJoint aJoint = (CSMSphericalJoint)aAssembly.AddSphericalJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;
            aJoint.MarkerI = aJointMarker1.FullName();
            aJoint.MarkerJ = aJointMarker2.FullName();

            m_CADSMJointObject = aJoint;
        }

        //Add CADSM PointInLineJoint.
        private void AddPointInLineJoint()
        {
            //(2) Add joint corresponds constraint on CADSM
            CSMPointInLineJoint aJoint = (CSMPointInLineJoint)aAssembly.AddPointInLineJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;

            // When entity one is a work point or a sphere, the markers are swapped: entity two's
            // marker becomes MarkerI and the point side becomes MarkerJ.
            if (m_jointIdentifier1 == "Workpoint" || m_jointIdentifier1 == "Sph")
            {
                aJoint.MarkerI = aJointMarker2.FullName();
                aJoint.MarkerJ = aJointMarker1.FullName();
            }
            else
            {
                aJoint.MarkerI = aJointMarker1.FullName();
                aJoint.MarkerJ = aJointMarker2.FullName();
            }

            m_CADSMJointObject = aJoint;
        }

        //Add CADSM PointInPlaneJoint.
        private void AddPointInPlaneJoint()
        {
            CSMPointInPlaneJoint aJoint = (CSMPointInPlaneJoint)aAssembly.AddPointInPlaneJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;

            if (m_jointIdentifier1 == "Workpoint" || m_jointIdentifier1 == "Sph")
            {
                aJoint.MarkerI = aJointMarker2.FullName();
                aJoint.MarkerJ = aJointMarker1.FullName();
            }
            else
            {
                aJoint.MarkerI = aJointMarker1.FullName();
                aJoint.MarkerJ = aJointMarker2.FullName();
            }

            m_CADSMJointObject = aJoint;
        }

        //Add CADSM LineInPlaneJoint.
        private void AddLineInPlaneJoint()
        {
            CSMLineInPlaneJoint aJoint = (CSMLineInPlaneJoint)aAssembly.AddLineInPlaneJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;

            // Line-like first entities (work axis, linear edge, cylinder, cone) are swapped the
            // same way, putting the line side on MarkerJ.
            if (m_jointIdentifier1 == "Workaxis" || m_jointIdentifier1 == "EdgeLinear" || m_jointIdentifier1 == "Cyl" || m_jointIdentifier1 == "Cone")
            {
                aJoint.MarkerI = aJointMarker2.FullName();
                aJoint.MarkerJ = aJointMarker1.FullName();
            }
            else
            {
                aJoint.MarkerI = aJointMarker1.FullName();
                aJoint.MarkerJ = aJointMarker2.FullName();
            }

            m_CADSMJointObject = aJoint;
        }

        //Add CADSM AngleJoint.
        private void AddAngleJoint()
        {
            CSMAngleJoint aJoint = (CSMAngleJoint)aAssembly.AddAngleJoint();
            aJoint.Name = m_browserNode.BrowserNodeDefinition.Label;
            aJoint.MarkerI = aJointMarker1.FullName();
            aJoint.MarkerJ = aJointMarker2.FullName();
            // The constraint's numeric offset is used directly as the angle, with no conversion
            // here.
            aJoint.Angle = m_offsetValue;

            m_CADSMJointObject = aJoint;
        }

        /// <summary>
        /// Drives the joint's rotation with an equation in time, offset by the current x angle
        /// between the two marker frames. With constant rotation, the angle at time 0 equals that
        /// offset.
        /// </summary>
        private void AddRotationToJoint(CSMRevoluteJoint aJoint)
        {
            //X-Angle between markerI and MarkerJ.
            double angleX = GetAngleXForConstraintMarkers();

            //Activate: Rotation function for CADSM joint.
            CSMRotationalMotion aRotation = null;

            //Initialize.
            if (m_rotationClass.OscillationBool == false)
            {
                double angularVelocityInSI = m_rotationClass.GetConstantRotationRadiansPerSec();

                aRotation = (CSMRotationalMotion)aJoint.AddRotation();
                // With numbers formatted by GetValidString, an angular velocity of 3.14 and an x
                // angle of 0.5 give "3.14*time +0.5".
                aRotation.Rotation = InventorButton.GetValidString(angularVelocityInSI) + "*time +" + InventorButton.GetValidString(angleX);
            }
            else
            {
                double frequency = m_rotationClass.Frequency;
                double amplitudeRadians = m_rotationClass.GetAmplitudeRadians();
                double offsetRadians = m_rotationClass.GetOffsetRadians();

                aRotation = (CSMRotationalMotion)aJoint.AddRotation();
                // Oscillation gives amplitude*sin(2*pi*frequency*time-offset) + angleX. For
                // example, amplitude 0.5, frequency 2, offset 0 and x angle 0.1 give
                // "0.5*sin(2*pi*2*time-0) +0.1".
                aRotation.Rotation = InventorButton.GetValidString(amplitudeRadians) + "*sin(2*pi*" + InventorButton.GetValidString(frequency) + "*time-" + InventorButton.GetValidString(offsetRadians) + ") +" + InventorButton.GetValidString(angleX);
            }

            aRotationalMotion = aRotation;
        }

        //Get X-rotatin value between ConstraintMarker1 and ConstraintMarker2.
        public double GetAngleXForConstraintMarkers()
        {
            //Get remaining entity transformation f
            Matrix transformationF1 = GetEntityTransformationFFromIdentifier(m_jointIdentifier1, 1);
            // Frames are recomputed here in assembly coordinates and are not moved into any
            // occurrence, unlike the stored marker fields.
            Matrix transformationF2 = GetEntityTransformationFFromIdentifier(m_jointIdentifier2, 2);

            Vector marker1VectorX = GetVectorForTransformationF(transformationF1, 0);
            Vector marker1VectorZ = GetVectorForTransformationF(transformationF1, 2);

            Vector marker2VectorX = GetVectorForTransformationF(transformationF2, 0);
            Vector marker2VectorY = GetVectorForTransformationF(transformationF2, 1);
            Vector marker2VectorZ = GetVectorForTransformationF(transformationF2, 2);

            // angleX alone does not show on which side marker 2's x axis lies, so angleY, the
            // angle to marker 2's y axis, is used to choose between angleX and π − angleX.
            double angleX = marker1VectorX.AngleTo(marker2VectorX);
            double angleY = marker1VectorX.AngleTo(marker2VectorY);
            double angleZ = marker1VectorZ.AngleTo(marker2VectorZ);

            double returnAngle;
            // An angleZ under 0.1 rad treats the z axes as aligned; otherwise they count as
            // opposed and the angleY test is reversed. Example with aligned z: angleX 0.5 and
            // angleY 2.0 return 0.5, while angleY 1.0 returns π − 0.5 ≈ 2.64.
            if (angleZ < 0.1)
            {
                if (angleY >= Math.PI / 2 && angleY < Math.PI)
                {
                    returnAngle = angleX;
                }
                else
                {
                    returnAngle = Math.PI - angleX;
                }
            }
            else
            {
                if (angleY >= 0 && angleY < Math.PI / 2)
                {
                    returnAngle = angleX;
                }
                else
                {
                    returnAngle = Math.PI - angleX;
                }
            }
            return returnAngle;
        }
        //Get Z-rotatin value between ConstraintMarker1 and ConstraintMarker2.
        public double GetAngleZForConstraintMarkers()
        {
            //Get remaining entity transformation f
            Matrix transformationF1 = GetEntityTransformationFFromIdentifier(m_jointIdentifier1, 1);
            // Angle in radians between the z axes of both entity frames, each recomputed in
            // assembly coordinates.
            Matrix transformationF2 = GetEntityTransformationFFromIdentifier(m_jointIdentifier2, 2);

            Vector marker1VectorZ = GetVectorForTransformationF(transformationF1, 2);
            Vector marker2VectorZ = GetVectorForTransformationF(transformationF2, 2);

            double angleZ = marker1VectorZ.AngleTo(marker2VectorZ);

            return angleZ;
        }

        /// <summary>
        /// Same equations as the revolute overload. This second method exists because it takes a
        /// CSMCylindricalJoint instead of a CSMRevoluteJoint.
        /// </summary>
        private void AddRotationToJoint(CSMCylindricalJoint aJoint)
        {
            //X-Angle between markerI and MarkerJ.
            double angleX = GetAngleXForConstraintMarkers();

            //Activate: Rotation function for CADSM joint.
            CSMRotationalMotion aRotation = null;

            //Initialize.
            if (m_rotationClass.OscillationBool == false)
            {
                double angularVelocityInSI = m_rotationClass.GetConstantRotationRadiansPerSec();

                aRotation = (CSMRotationalMotion)aJoint.AddRotation();
                aRotation.Rotation = InventorButton.GetValidString(angularVelocityInSI) + "*time +" + InventorButton.GetValidString(angleX);
            }
            else
            {
                double frequency = m_rotationClass.Frequency;
                double amplitudeRadians = m_rotationClass.GetAmplitudeRadians();
                double offsetRadians = m_rotationClass.GetOffsetRadians();

                aRotation = (CSMRotationalMotion)aJoint.AddRotation();

                aRotation.Rotation = InventorButton.GetValidString(amplitudeRadians) + "*sin(2*pi*" + InventorButton.GetValidString(frequency) + "*time-" + InventorButton.GetValidString(offsetRadians) + ") +" + InventorButton.GetValidString(angleX);
            }

            aRotationalMotion = aRotation;
        }
        /// <summary>
        /// Drives the slide with an equation in time, offset by the current z distance between the
        /// marker frames. With constant velocity, the position at time 0 equals that distance.
        /// </summary>
        private void AddTranslationToJoint(CSMCylindricalJoint aJoint)
        {
            //Get z-offset between markerI and markerJ.
            double zOffset = GetDistanceZForConstraintMarkers();

            CSMTranslationalMotion aTranslation = null;
            if (m_translationClass.OscillationBool == false)
            {
                double velocityInSI = m_translationClass.GetVelocityInSI();


                aTranslation = (CSMTranslationalMotion)aJoint.AddTranslation();

                // Example: velocity 0.02 and zOffset 0.05 give "0.02*time +0.05". Both values are
                // in meters; zOffset was already converted from centimeters.
                string translationEquation = InventorButton.GetValidString(velocityInSI) + "*time +" + InventorButton.GetValidString(zOffset);
                aTranslation.Translation = translationEquation;
            }
            else
            {
                double frequency = m_translationClass.Frequency;
                double amplitudeInSI = m_translationClass.GetAmplitudeInSI();
                double offsetRadians = m_translationClass.GetOffsetRadians();

                aTranslation = (CSMTranslationalMotion)aJoint.AddTranslation();
                // Oscillation uses the amplitude in SI units, the frequency and a phase offset in
                // radians, plus zOffset as the base position.
                aTranslation.Translation = InventorButton.GetValidString(amplitudeInSI) + "*sin(2*pi*" + InventorButton.GetValidString(frequency) + "*time-" + InventorButton.GetValidString(offsetRadians) + ") +" + InventorButton.GetValidString(zOffset);
            }

            aTranslationalMotion = aTranslation;
        }

        //Add actuation: Force to CADSM CylindricalJoint.
        private void AddForce()
        {
            //Get CADSM force marker.
            CSMMarker aForceMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "ForceI");
            // Force elements get their own marker pair, named ForceI and ForceJ and computed from
            // fresh entity frames, instead of reusing the joint markers.
            CSMMarker aForceMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "ForceJ");

            CSMForceTorqueGeneral aForce = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aForce.MarkerI = aForceMarker1.FullName();
            aForce.MarkerJ = aForceMarker2.FullName();

            aForce.Name = m_constraint.Name + " (Force)";

            aForce.ForcezOnI = m_forcePropertyClass.GetForceTorqueGeneralEquation();

            // Stored back on the property object so the created element can be reached through it
            // later.
            m_forcePropertyClass.ForceTorqueGeneral = aForce;
        }

        //Add actuation: Torque to CADSM CylindricalJoint.
        private void AddTorque()
        {
            CSMMarker aTorqueMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "TorqueI");
            CSMMarker aTorqueMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "TorqueJ");

            CSMForceTorqueGeneral aTorque = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aTorque.MarkerI = aTorqueMarker1.FullName();
            aTorque.MarkerJ = aTorqueMarker2.FullName();

            aTorque.Name = m_constraint.Name + " (Torque)";

            aTorque.TorquezOnI = m_torquePropertyClass.GetForceTorqueGeneralEquation();

            m_torquePropertyClass.ForceTorqueGeneral = aTorque;
        }


        //Add actuation: Spring to CADSM CylindricalJoint.
        private void AddLinearSpring()
        {
            //Get CADSM force marker.
            CSMMarker aSpringMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "LinearSpringI");
            // Like AddForce, with its own LinearSpringI/J markers and a z force equation from the
            // spring settings.
            CSMMarker aSpringMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "LinearSpringJ");

            CSMForceTorqueGeneral aSpring = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aSpring.MarkerI = aSpringMarker1.FullName();
            aSpring.MarkerJ = aSpringMarker2.FullName();

            aSpring.Name = m_constraint.Name + " (LinearSpring)";

            aSpring.ForcezOnI = m_linearSpringPropertyClass.GetForceTorqueGeneralEquation();
            m_linearSpringPropertyClass.ForceTorqueGeneral = aSpring;
        }

        //Add actuation: rotary spring to CADSM joint.
        private void AddRotarySpring()
        {
            CSMMarker aSpringMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "RotarySpringI");
            // Like AddTorque, with RotarySpringI/J markers and a z torque equation from the rotary
            // spring settings.
            CSMMarker aSpringMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "RotarySpringJ");

            CSMForceTorqueGeneral aSpring = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aSpring.MarkerI = aSpringMarker1.FullName();
            aSpring.MarkerJ = aSpringMarker2.FullName();

            aSpring.Name = m_constraint.Name + " (RotarySpring)";

            aSpring.TorquezOnI = m_rotarySpringPropertyClass.GetForceTorqueGeneralEquation();
            m_rotarySpringPropertyClass.ForceTorqueGeneral = aSpring;
        }

        //Add actuation: damper to CADSM CylindricalJoint.
        private void AddLinearDamper()
        {
            //Get CADSM force marker.
            CSMMarker aDamperMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "LinearDamperI");
            // Like AddLinearSpring, with LinearDamperI/J markers and the damper's z force
            // equation.
            CSMMarker aDamperMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "LinearDamperJ");

            CSMForceTorqueGeneral aDamper = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aDamper.MarkerI = aDamperMarker1.FullName();
            aDamper.MarkerJ = aDamperMarker2.FullName();

            aDamper.Name = m_constraint.Name + " (LinearDamper)";

            aDamper.ForcezOnI = m_linearDamperPropertyClass.GetForceTorqueGeneralEquation();

            m_linearDamperPropertyClass.ForceTorqueGeneral = aDamper;
        }

        //Add actuation: rotary damper to CADSM joint.
        private void AddRotaryDamper()
        {
            CSMMarker aDamperMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "RotaryDamperI");
            // Like AddRotarySpring, with RotaryDamperI/J markers and the rotary damper's z torque
            // equation.
            CSMMarker aDamperMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "RotaryDamperJ");

            CSMForceTorqueGeneral aDamper = (CSMForceTorqueGeneral)aAssembly.AddForceTorqueGeneral();

            aDamper.MarkerI = aDamperMarker1.FullName();
            aDamper.MarkerJ = aDamperMarker2.FullName();

            aDamper.Name = m_constraint.Name + " (RotaryDamper)";

            aDamper.TorquezOnI = m_rotaryDamperPropertyClass.GetForceTorqueGeneralEquation();

            m_rotaryDamperPropertyClass.ForceTorqueGeneral = aDamper;
        }

        //Add z-rotation constraint on the joint.
        private void AddAllowZRotationJoint(CSMRevoluteJoint aJoint)
        {
            CSMMarker aZRotationMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "AllowZRotationI");
            // The z-rotation element is obtained from the joint through AllowZRotation, yet it
            // still gets its own marker pair and a name built from the constraint name.
            CSMMarker aZRotationMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "AllowZRotationJ");

            CSMAllowZRotation aAllowZRotation = (CSMAllowZRotation)aJoint.AllowZRotation();

            aAllowZRotation.MarkerI = aZRotationMarker1.FullName();
            aAllowZRotation.MarkerJ = aZRotationMarker2.FullName();

            aAllowZRotation.Name = m_constraint.Name + " (AllowZRotation)";
        }

        //Add z-rotation constraint on the joint.
        private void AddAllowZRotationJoint(CSMCylindricalJoint aJoint)
        {
            CSMMarker aZRotationMarker1 = GetJointMarkerCommon(m_jointIdentifier1, 1, m_occurrenceClass1, "AllowZRotationI");
            // Same as the revolute overload, for cylindrical joints.
            CSMMarker aZRotationMarker2 = GetJointMarkerCommon(m_jointIdentifier2, 2, m_occurrenceClass2, "AllowZRotationJ");

            CSMAllowZRotation aAllowZRotation = (CSMAllowZRotation)aJoint.AllowZRotation();

            aAllowZRotation.MarkerI = aZRotationMarker1.FullName();
            aAllowZRotation.MarkerJ = aZRotationMarker2.FullName();

            aAllowZRotation.Name = m_constraint.Name + " (AllowZRotation)";
        }


        //Get Z-axis offset value between ConstraintMarker1 and ConstraintMarker2.
        public double GetAssemblyDistanceZForConstraintMarkers()
        {
            //Get remaining entity transformation f
            Matrix transformationF1 = GetEntityTransformationFFromIdentifier(m_jointIdentifier1, 1);
            // Difference of the two origins' z coordinates in assembly space, marker 1 minus
            // marker 2, times 0.01 for meters. For example, z values 10 and 4 cm give 0.06.
            Matrix transformationF2 = GetEntityTransformationFFromIdentifier(m_jointIdentifier2, 2);

            double distanceZ = (transformationF1.Translation.Z - transformationF2.Translation.Z) * 0.01;

            return distanceZ;
        }

        public double GetDistanceZForConstraintMarkers()
        {
            //Get remaining entity transformation f
            Matrix transformationF1 = GetEntityTransformationFFromIdentifier(m_jointIdentifier1, 1);
            // Example: marker 1 at the origin with identity axes and marker 2 at (0,0,5) cm give
            // 0.05. When marker 1 is rotated, the distance is measured along its own z axis, not
            // the world z.
            Matrix transformationF2 = GetEntityTransformationFFromIdentifier(m_jointIdentifier2, 2);


            //Get relative tranformation between transformationF1 and transformationF2
            transformationF1.Invert();
            // Inverting F1 and then post-multiplying by F2 expresses F2 in marker 1's frame.
            transformationF1.PostMultiplyBy(transformationF2);

            //Get distanceZ value
            double distanceZ = transformationF1.Translation.Z * 0.01;

            return distanceZ;
        }

        //Get constraint marker transformation f on Occurrence coordinate.
        private void GetCommonEntityTransformationf(ref Matrix _entityTransformationF, ComponentOccurrence _occurrence)
        {
            //Get Occurrence transformation f to apply in Part coodinate.
            Matrix occTransformationF = m_OTG.CreateMatrix();
            // The occurrence's Transformation maps part space to assembly space, so its inverse
            // brings an assembly-space frame into the part's coordinates.
            occTransformationF = _occurrence.Transformation;
            occTransformationF.Invert();

            //Apply Occurrence transformation f to marker transformation f.
            _entityTransformationF.TransformBy(occTransformationF);
        }

        //Get CADSM JointMarker on specified part.
        private CSMMarker GetJointMarker(CSMPart part, Matrix constraintMarkerTransformationf, string _label)
        {
            // Scales only the translation cells (rows 1 to 3 of column 4, 1-based) from
            // centimeters to meters and writes them back into the caller's matrix; for example,
            // 250 becomes 2.5. Rotation cells stay as they are.
            double fromCentimeterToMeter = 0.01;

            double fromCentimeterToMeterX = constraintMarkerTransformationf.Translation.X * fromCentimeterToMeter;
            double fromCentimeterToMeterY = constraintMarkerTransformationf.Translation.Y * fromCentimeterToMeter;
            double fromCentimeterToMeterZ = constraintMarkerTransformationf.Translation.Z * fromCentimeterToMeter;

            constraintMarkerTransformationf.set_Cell(1, 4, fromCentimeterToMeterX);
            constraintMarkerTransformationf.set_Cell(2, 4, fromCentimeterToMeterY);
            constraintMarkerTransformationf.set_Cell(3, 4, fromCentimeterToMeterZ);

            CSMMarker jointMarker = (CSMMarker)part.AddMarker();

            // Example: label L and suffix MarkerI give the name "L:MarkerI".
            jointMarker.Name = m_browserNode.BrowserNodeDefinition.Label + ":" + _label;

            double[] mff = new double[16];
            // The 4×4 matrix is handed to the marker as 16 doubles read by GetMatrixData.
            constraintMarkerTransformationf.GetMatrixData(ref mff);
            jointMarker.MFf = mff;
            mff = null;

            return jointMarker;
        }

        //Get CADSM JointMarker in the level of CSM assembly.
        private CSMMarker GetJointMarkerForAssembly(Matrix _entityTransformationF, string _label)
        {
            // Same unit conversion and naming as GetJointMarker, but the marker belongs to
            // aAssembly and the frame stays in assembly coordinates.
            double fromCentimeterToMeter = 0.01;

            double fromCentimeterToMeterX = _entityTransformationF.Translation.X * fromCentimeterToMeter;
            double fromCentimeterToMeterY = _entityTransformationF.Translation.Y * fromCentimeterToMeter;
            double fromCentimeterToMeterZ = _entityTransformationF.Translation.Z * fromCentimeterToMeter;

            _entityTransformationF.set_Cell(1, 4, fromCentimeterToMeterX);
            _entityTransformationF.set_Cell(2, 4, fromCentimeterToMeterY);
            _entityTransformationF.set_Cell(3, 4, fromCentimeterToMeterZ);

            CSMMarker jointMarker = (CSMMarker)aAssembly.AddMarker();

            jointMarker.Name = m_browserNode.BrowserNodeDefinition.Label + ":" + _label;

            double[] mff = new double[16];
            _entityTransformationF.GetMatrixData(ref mff);
            jointMarker.MFf = mff;
            mff = null;

            return jointMarker;
        }


        //Get CADSM JointMarker
        private CSMMarker GetJointMarkerCommon(string _jointIdentifier, int _entityIdentifier, OccurrenceClass _occurrenceClass, string _label)
        {
            CSMMarker jointMarker = null;

            //Get entity transformation f.
            Matrix entityTransformationF = m_OTG.CreateMatrix();
            // A fresh frame is computed for every marker, so one entity can feed several markers
            // with different suffixes.
            entityTransformationF = GetEntityTransformationFFromIdentifier(_jointIdentifier, _entityIdentifier);

            //Check if the occurrence is null or grounded.
            if (_occurrenceClass == null || _occurrenceClass.Occurrence != null && _occurrenceClass.Occurrence.Grounded == true)
            {
                // Reached when the wrapper is null, or when it has an Occurrence that is grounded;
                // every other case goes to the part branch.
                jointMarker = GetJointMarkerForAssembly(entityTransformationF, _label);
            }
            else
            {
                //Get m_constraintMarker1Transformationf on Occurrence coordinate.
                GetCommonEntityTransformationf(ref entityTransformationF, _occurrenceClass.Occurrence);

                // A part-level marker needs its frame in the occurrence's own coordinates, which
                // is why the inverse occurrence transform is applied first.
                jointMarker = GetJointMarker(_occurrenceClass.CADSMPart, entityTransformationF, _label);
            }

            return jointMarker;
        }

        private Matrix GetCommonEntityTransformationF(Point entity_MainPoint, Array entity_ParamPoint, Vector entity_z)
        {
            // x is the unit vector from the main point to the evaluated point, and y = z × x
            // normalized. Example: main point (0,0,0), evaluated point (3,4,0) and z (0,0,1) give
            // x (0.6,0.8,0) and y (-0.8,0.6,0). entity_z is used as given, without normalizing.
            double gapX = (double)entity_ParamPoint.GetValue(0) - entity_MainPoint.X;
            double gapY = (double)entity_ParamPoint.GetValue(1) - entity_MainPoint.Y;
            double gapZ = (double)entity_ParamPoint.GetValue(2) - entity_MainPoint.Z;
            Vector temp_x = m_OTG.CreateVector(gapX, gapY, gapZ);
            temp_x.Normalize();

            Vector temp_y = entity_z.CrossProduct(temp_x);
            temp_y.Normalize();

            Matrix constraintMarkerTransformationf = m_OTG.CreateMatrix();


            constraintMarkerTransformationf.SetCoordinateSystem(entity_MainPoint, temp_x, temp_y, entity_z);

            return constraintMarkerTransformationf;
        }

        ////Get transformation F of RootPoint-Normal
        private Matrix GetCommonNormalRootPointTransformationF(Vector vectorZ, Point entity_MainPoint)
        {
            double centerVectorX = vectorZ.X;
            double centerVectorY = vectorZ.Y;
            double centerVectorZ = vectorZ.Z;

            // Picks the world axis least aligned with z, so the cross product below stays well
            // away from zero length.
            Vector vectorYopt = GetOrthogonalVector(centerVectorX, centerVectorY, centerVectorZ);

            // Example: z = (0,0,1) picks (1,0,0), giving y = (0,1,0) and then x = y × z = (1,0,0).
            Vector vectorY = vectorZ.CrossProduct(vectorYopt);
            vectorY.Normalize();
            Vector vectorX = vectorY.CrossProduct(vectorZ);

            Matrix constraintMarkerTransformationf = m_OTG.CreateMatrix();
            constraintMarkerTransformationf.SetCoordinateSystem(entity_MainPoint, vectorX, vectorY, vectorZ);

            return constraintMarkerTransformationf;
        }


        ////Get X-axis vector from transformation F.
        private Vector GetVectorXForTransformationF(Matrix _entityTransformationF)
        {
            Point entity_MainPoint;
            Vector entity_Vector_x;
            Vector entity_Vector_y;
            Vector entity_Vector_z;

            // Reads the frame's origin and all three axes, and returns only the x axis.
            _entityTransformationF.GetCoordinateSystem(out entity_MainPoint, out entity_Vector_x, out entity_Vector_y, out entity_Vector_z);

            return entity_Vector_x;
        }
        private Vector GetVectorForTransformationF(Matrix _entityTransformationF, int _identifier)
        {
            Vector entity_Vector = null;
            Point entity_MainPoint;
            Vector entity_Vector_x;
            Vector entity_Vector_y;
            Vector entity_Vector_z;

            _entityTransformationF.GetCoordinateSystem(out entity_MainPoint, out entity_Vector_x, out entity_Vector_y, out entity_Vector_z);

            // 0, 1 and 2 select x, y and z; any other value returns null.
            if (_identifier == 0)
            {
                entity_Vector = entity_Vector_x;
            }
            else if (_identifier == 1)
            {
                entity_Vector = entity_Vector_y;
            }
            else if (_identifier == 2)
            {
                entity_Vector = entity_Vector_z;
            }

            return entity_Vector;
        }

        //Get orthogonal vector with (vectorZx, vectorZy, vectorZz)
        private Vector GetOrthogonalVector(double vectorZx, double vectorZy, double vectorZz)
        {
            // The parameters are doubles passed by value, so taking absolute values here does not
            // affect the caller. The world axis of the smallest component is returned, and ties
            // favor x, then y. Example: (0.1, -0.9, 0.3) becomes (0.1, 0.9, 0.3) and returns
            // (1,0,0).
            if (vectorZx < 0) { vectorZx = vectorZx * -1.0; }
            if (vectorZy < 0) { vectorZy = vectorZy * -1.0; }
            if (vectorZz < 0) { vectorZz = vectorZz * -1.0; }

            Vector vectorRet = null;

            if (vectorZx <= vectorZy && vectorZx <= vectorZz)
            {
                vectorRet = m_OTG.CreateVector(1, 0, 0);
            }
            else if (vectorZy <= vectorZx && vectorZy <= vectorZz)
            {
                vectorRet = m_OTG.CreateVector(0, 1, 0);
            }
            else
            {
                vectorRet = m_OTG.CreateVector(0, 0, 1);
            }

            return vectorRet;
        }

        private double ConvertDegreeToRadians(string _degree)
        {
            double dRet = Convert.ToDouble(_degree) * (Math.PI / 180);
            return dRet;
        }

        private double ConvertRadiansToDegrees(double _radians)
        {
            // Example: π gives 180.
            double dRet = _radians * (180 / Math.PI);

            return dRet;
        }

        private Matrix CopyTransformation(Matrix _input)
        {
            Matrix output = m_OTG.CreateMatrix();

            // Cells are 1-based, so indices 1 to 4 copy all sixteen entries into the new matrix.
            for (int i = 1; i < 5; i++)
            {
                for (int j = 1; j < 5; j++)
                {
                    double cell = _input.get_Cell(i, j);
                    output.set_Cell(i, j, cell);
                }
            }

            return output;
        }

        public GraphPlotDetailsClass GetGraphPlotDetailsClass()
        {
            GraphPlotDetailsClass graphPlotDetailsClass = null;
            // Created on the first request with this constraint and the kind string "Constraint",
            // then the same object is returned on every later call.
            if (m_graphPlotDetailsClass == null)
            {
                m_graphPlotDetailsClass = new GraphPlotDetailsClass(this, "Constraint");
            }

            graphPlotDetailsClass = m_graphPlotDetailsClass;

            return graphPlotDetailsClass;
        }
    }
}
