// Stand-in for Autodesk Inventor's document model (Autodesk.Inventor.Interop, namespace Inventor):
// documents, assembly occurrences and constraints with the faces, edges and work features they join,
// attributes, reference keys, select and highlight sets, and client graphics (kept, never rendered).
// Collections are 1-based. Entities are given in assembly coordinates and follow their occurrence.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Inventor
{
    // A 1-based list, enumerated over a snapshot so that items can be deleted while enumerating.
    public class StandInList<T> : IEnumerable
    {
        internal List<T> Items = new List<T>();
        public int Count { get { return Items.Count; } }
        public T this[int Index] { get { return Items[Index - 1]; } }
        public IEnumerator GetEnumerator() { return new List<T>(Items).GetEnumerator(); }
        // The item that matches; throws, with message, when there is none.
        internal T Find(Predicate<T> match, string message)
        {
            int i = Items.FindIndex(match);
            if (i < 0) throw new ArgumentException(message);
            return Items[i];
        }
    }

    internal interface IAttributable
    {
        AttributeSets AttributeSets { get; }
    }

    public class _Document : IAttributable
    {
        internal Application m_app;
        private AttributeSets m_attributeSets;
        private BrowserPanes m_browserPanes;

        internal _Document(Application app, DocumentTypeEnum type, string displayName)
        {
            m_app = app;
            DocumentType = type;
            DisplayName = displayName;
            FullFileName = displayName;
            AttributeManager = new AttributeManager();
            ReferenceKeyManager = new ReferenceKeyManager();
            SelectSet = new SelectSet(this);
            DocumentEvents = new DocumentEvents();
            m_attributeSets = new AttributeSets();
        }
        public DocumentTypeEnum DocumentType { get; private set; }
        public string DisplayName { get; private set; }
        public string FullFileName { get; private set; }
        public AttributeManager AttributeManager { get; private set; }
        public ReferenceKeyManager ReferenceKeyManager { get; private set; }
        public SelectSet SelectSet { get; private set; }
        public DocumentEvents DocumentEvents { get; private set; }
        public AttributeSets AttributeSets { get { return m_attributeSets; } }
        public BrowserPanes BrowserPanes
        {
            get { return m_browserPanes ?? (m_browserPanes = new BrowserPanes(this)); }
        }

        // The host activates the document: environment of the last one suspended, then OnActivateDocument.
        public void Activate()
        {
            m_app.ActivateDocument((Document)this);
        }
        // The host saves the document: OnSaveDocument before and after (the data stays in memory).
        public void Save()
        {
            m_app.ApplicationEvents.FireSaveDocument(this, EventTimingEnum.kBefore);
            m_app.ApplicationEvents.FireSaveDocument(this, EventTimingEnum.kAfter);
        }
        // The host closes the document: OnCloseDocument and OnTerminateDocument before and after.
        public void Close(bool SkipSave = false)
        {
            // SkipSave is ignored here and nothing is ever saved; in Inventor, passing SkipSave as
            // true closes the document without saving its changes.
            m_app.CloseDocument((Document)this);
        }
    }

    public class Document : _Document
    {
        internal Document(Application app, DocumentTypeEnum type, string displayName) : base(app, type, displayName) { }
    }

    public class PartDocument : Document
    {
        internal PartDocument(Application app, string displayName) : base(app, DocumentTypeEnum.kPartDocumentObject, displayName) { }
    }

    public class AssemblyDocument : Document
    {
        internal AssemblyDocument(Application app, string displayName) : base(app, DocumentTypeEnum.kAssemblyDocumentObject, displayName)
        {
            ComponentDefinition = new AssemblyComponentDefinition(this);
            GraphicsDataSetsCollection = new GraphicsDataSetsCollection();
        }
        public AssemblyComponentDefinition ComponentDefinition { get; private set; }
        public GraphicsDataSetsCollection GraphicsDataSetsCollection { get; private set; }
        public HighlightSet CreateHighlightSet() { return new HighlightSet(); }
    }

    public class Documents : StandInList<Document>
    {
        private Application m_app;
        private int m_assemblies, m_parts;
        internal Documents(Application app) { m_app = app; }
        // A new document, named as the host names new documents (Assembly1.iam, Part1.ipt), made active.
        public Document Add(DocumentTypeEnum DocumentType, string TemplateFileName = "", bool CreateVisible = true)
        {
            // TemplateFileName is ignored, and any type other than assembly gives a part document,
            // whereas Inventor builds the new document from the template and of the type asked
            // for, drawings included.
            Document doc = DocumentType == DocumentTypeEnum.kAssemblyDocumentObject
                ? (Document)new AssemblyDocument(m_app, "Assembly" + (++m_assemblies) + ".iam")
                : new PartDocument(m_app, "Part" + (++m_parts) + ".ipt");
            Items.Add(doc);
            if (CreateVisible) doc.Activate();
            return doc;
        }
        internal void Remove(Document doc) { Items.Remove(doc); }
    }

    public class ComponentDefinition : IAttributable
    {
        private AttributeSets m_attributeSets = new AttributeSets();
        public AttributeSets AttributeSets { get { return m_attributeSets; } }
    }

    public class AssemblyComponentDefinition : ComponentDefinition
    {
        internal AssemblyComponentDefinition(AssemblyDocument doc)
        {
            Occurrences = new ComponentOccurrences(doc);
            Constraints = new AssemblyConstraints(doc);
            ClientGraphicsCollection = new ClientGraphicsCollection();
        }
        public ComponentOccurrences Occurrences { get; private set; }
        public AssemblyConstraints Constraints { get; private set; }
        public ClientGraphicsCollection ClientGraphicsCollection { get; private set; }
        // Stand-in only, to build an assembly: a work point of the assembly itself, in no occurrence.
        public WorkPoint AddWorkPoint(Point Point) { return new WorkPoint(null, Point); }
    }

    public class ComponentOccurrences : StandInList<ComponentOccurrence>
    {
        private AssemblyDocument m_doc;
        internal ComponentOccurrences(AssemblyDocument doc) { m_doc = doc; }
        // Places the document FullDocumentName at Position; the occurrence is named "<file name>:<n>".
        public ComponentOccurrence Add(string FullDocumentName, Matrix Position)
        {
            string baseName = Path.GetFileNameWithoutExtension(FullDocumentName);
            int n = 1;
            while (Items.Exists(o => o.Name == baseName + ":" + n)) n++;
            // The file is never opened or read: the definition type comes from the extension
            // alone, and anything but .iam counts as a part, while Inventor opens FullDocumentName
            // and fails when it cannot.
            DocumentTypeEnum type = Path.GetExtension(FullDocumentName).ToLower() == ".iam"
                ? DocumentTypeEnum.kAssemblyDocumentObject : DocumentTypeEnum.kPartDocumentObject;
            ComponentOccurrence occ = new ComponentOccurrence(m_doc, baseName + ":" + n, type, Position.Copy());
            Items.Add(occ);
            Host.Changed();
            return occ;
        }
        internal void Remove(ComponentOccurrence occ) { Items.Remove(occ); }
    }

    public class ComponentOccurrence : IAttributable
    {
        private AssemblyDocument m_doc;
        private Matrix m_transformation;
        private string m_name;
        private AttributeSets m_attributeSets = new AttributeSets();

        internal ComponentOccurrence(AssemblyDocument doc, string name, DocumentTypeEnum type, Matrix position)
        {
            m_doc = doc; m_name = name; DefinitionDocumentType = type; m_transformation = position;
        }
        internal bool Deleted { get; private set; }
        public string Name { get { return m_name; } set { m_name = value; Host.Changed(); } }
        public string _DisplayName { get { return m_name; } }
        public bool Grounded { get; set; }
        public DocumentTypeEnum DefinitionDocumentType { get; private set; }
        public AttributeSets AttributeSets { get { return m_attributeSets; } }
        // A new Matrix on every call.
        public Matrix Transformation
        {
            get { return m_transformation.Copy(); }
            // Here the setter, like SetTransformWithoutConstraints, only stores a copy and solves
            // no constraint; in Inventor it is SetTransformWithoutConstraints that places the
            // occurrence without the assembly's constraints being applied.
            set { m_transformation = value.Copy(); }
        }
        public void SetTransformWithoutConstraints(Matrix Matrix) { m_transformation = Matrix.Copy(); }
        public void GetReferenceKey(ref byte[] ReferenceKey, int KeyContext = 0) { ReferenceKey = m_doc.ReferenceKeyManager.KeyOf(this); }
        public void Delete()
        {
            foreach (AssemblyConstraint c in m_doc.ComponentDefinition.Constraints)
                if (c.OccurrenceOne == this || c.OccurrenceTwo == this) c.Delete();
            m_doc.ComponentDefinition.Occurrences.Remove(this);
            Deleted = true;
            Host.Changed();
        }

        // Stand-in only, to build an assembly: the occurrence's faces, edges and work features,
        // given in assembly coordinates at the occurrence's present position.
        public Face AddFace(object Geometry, bool IsParamReversed = false) { return new Face(this, Local(Geometry), IsParamReversed); }
        public Edge AddEdge(object Geometry) { return new Edge(this, Local(Geometry)); }
        public WorkPlane AddWorkPlane(Plane Plane) { return new WorkPlane(this, Local(Plane)); }
        public WorkAxis AddWorkAxis(Line Line) { return new WorkAxis(this, Local(Line)); }
        public WorkPoint AddWorkPoint(Point Point) { return new WorkPoint(this, Local(Point)); }

        private object Local(object geometry)
        {
            Matrix inverse = m_transformation.Copy();
            inverse.Invert();
            return Geo.Transformed(geometry, inverse);
        }
        internal object InAssembly(object local) { return Geo.Transformed(local, m_transformation); }
    }

    // An entity of an occurrence: its geometry is kept in the occurrence's frame and read in the assembly's.
    public class OccurrenceEntity
    {
        private object m_local;
        internal OccurrenceEntity(ComponentOccurrence occurrence, object local) { ContainingOccurrence = occurrence; m_local = local; }
        public ComponentOccurrence ContainingOccurrence { get; private set; }
        internal object AssemblyGeometry { get { return ContainingOccurrence == null ? m_local : ContainingOccurrence.InAssembly(m_local); } }
    }

    public class Face : OccurrenceEntity
    {
        internal Face(ComponentOccurrence occurrence, object local, bool reversed) : base(occurrence, local) { IsParamReversed = reversed; }
        public bool IsParamReversed { get; private set; }
        public object Geometry { get { return AssemblyGeometry; } }
        public SurfaceTypeEnum SurfaceType
        {
            get
            {
                object g = Geometry;
                if (g is Plane) return SurfaceTypeEnum.kPlaneSurface;
                if (g is Cylinder) return SurfaceTypeEnum.kCylinderSurface;
                if (g is Cone) return SurfaceTypeEnum.kConeSurface;
                if (g is Sphere) return SurfaceTypeEnum.kSphereSurface;
                return SurfaceTypeEnum.kUnknownSurface;
            }
        }
    }

    public class Edge : OccurrenceEntity
    {
        internal Edge(ComponentOccurrence occurrence, object local) : base(occurrence, local) { }
        public object Geometry { get { return AssemblyGeometry; } }
        public CurveTypeEnum CurveType
        {
            // Circles and arcs both report kCircleCurve here, and any edge that is not a line
            // segment is taken as one of them; Inventor reports an arc as kCircularArcCurve and
            // has further curve types.
            get { return Geometry is LineSegment ? CurveTypeEnum.kLineCurve : CurveTypeEnum.kCircleCurve; }
        }
        public ObjectTypeEnum GeometryType
        {
            get
            {
                object g = Geometry;
                if (g is Circle) return ObjectTypeEnum.kCircleObject;
                if (g is Arc3d) return ObjectTypeEnum.kArc3dObject;
                return ObjectTypeEnum.kLineSegmentObject;
            }
        }
        public CurveEvaluator Evaluator
        {
            get
            {
                object g = Geometry;
                if (g is Circle) return ((Circle)g).Evaluator;
                if (g is Arc3d) return ((Arc3d)g).Evaluator;
                return ((LineSegment)g).Evaluator;
            }
        }
    }

    public class WorkPlane : OccurrenceEntity
    {
        internal WorkPlane(ComponentOccurrence occurrence, object local) : base(occurrence, local) { }
        public Plane Plane { get { return (Plane)AssemblyGeometry; } }
    }

    public class WorkAxis : OccurrenceEntity
    {
        internal WorkAxis(ComponentOccurrence occurrence, object local) : base(occurrence, local) { }
        public Line Line { get { return (Line)AssemblyGeometry; } }
    }

    public class WorkPoint : OccurrenceEntity
    {
        internal WorkPoint(ComponentOccurrence occurrence, object local) : base(occurrence, local) { }
        public Point Point { get { return (Point)AssemblyGeometry; } }
    }

    // A parameter of a constraint: Value in internal units (cm, radians), Expression as the user sees it.
    public class Parameter
    {
        internal Parameter(double value, string expression) { Value = value; Expression = expression; }
        public double Value { get; private set; }
        public string Expression { get; private set; }
    }

    public class AssemblyConstraints : StandInList<AssemblyConstraint>
    {
        private AssemblyDocument m_doc;
        internal AssemblyConstraints(AssemblyDocument doc) { m_doc = doc; }

        // Offsets in cm, angles in radians.
        public MateConstraint AddMateConstraint(object EntityOne, object EntityTwo, double Offset)
        {
            return (MateConstraint)Add(new MateConstraint(Length(Offset)), "Mate", EntityOne, EntityTwo);
        }
        public FlushConstraint AddFlushConstraint(object EntityOne, object EntityTwo, double Offset)
        {
            return (FlushConstraint)Add(new FlushConstraint(Length(Offset)), "Flush", EntityOne, EntityTwo);
        }
        public AngleConstraint AddAngleConstraint(object EntityOne, object EntityTwo, double Angle)
        {
            return (AngleConstraint)Add(new AngleConstraint(new Parameter(Angle, Format(Angle * 180 / Math.PI) + " deg")), "Angle", EntityOne, EntityTwo);
        }
        public InsertConstraint AddInsertConstraint(object EntityOne, object EntityTwo, bool AxesOpposed, double Distance)
        {
            // AxesOpposed and Distance are ignored, so the constraint has no distance parameter
            // and no axis orientation, while Inventor's InsertConstraint keeps both.
            return (InsertConstraint)Add(new InsertConstraint(), "Insert", EntityOne, EntityTwo);
        }

        private AssemblyConstraint Add(AssemblyConstraint c, string kind, object one, object two)
        {
            int n = 1;
            while (Items.Exists(x => x.Name == kind + ":" + n)) n++;
            c.Init(m_doc, kind + ":" + n, one, two);
            Items.Add(c);
            Host.Changed();
            return c;
        }
        internal void Remove(AssemblyConstraint c) { Items.Remove(c); }
        /// <summary>
        /// Expressions are always written in mm here, and angles in deg, whatever the document's
        /// units; Inventor writes a parameter's expression in the document's length and angle
        /// units.
        /// </summary>
        private static Parameter Length(double cm) { return new Parameter(cm, Format(cm * 10) + " mm"); }
        private static string Format(double v) { return Math.Round(v, 6).ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }

    public class AssemblyConstraint : IAttributable
    {
        private AssemblyDocument m_doc;
        private string m_name;
        private AttributeSets m_attributeSets = new AttributeSets();

        internal void Init(AssemblyDocument doc, string name, object one, object two)
        {
            m_doc = doc; m_name = name; EntityOne = one; EntityTwo = two;
        }
        public string Name { get { return m_name; } set { m_name = value; Host.Changed(); } }
        public virtual ObjectTypeEnum Type { get { return ObjectTypeEnum.kAssemblyConstraintObject; } }
        public object EntityOne { get; private set; }
        public object EntityTwo { get; private set; }
        public ComponentOccurrence OccurrenceOne { get { return Occurrence(EntityOne); } }
        public ComponentOccurrence OccurrenceTwo { get { return Occurrence(EntityTwo); } }
        public bool Suppressed { get; set; }
        public AttributeSets AttributeSets { get { return m_attributeSets; } }
        internal bool Deleted { get; private set; }
        public void GetReferenceKey(ref byte[] ReferenceKey, int KeyContext = 0) { ReferenceKey = m_doc.ReferenceKeyManager.KeyOf(this); }
        public void Delete()
        {
            m_doc.ComponentDefinition.Constraints.Remove(this);
            Deleted = true;
            Host.Changed();
        }
        private static ComponentOccurrence Occurrence(object entity)
        {
            OccurrenceEntity e = entity as OccurrenceEntity;
            return e == null ? null : e.ContainingOccurrence;
        }
    }

    public class MateConstraint : AssemblyConstraint
    {
        internal MateConstraint(Parameter offset) { Offset = offset; }
        public Parameter Offset { get; private set; }
        public override ObjectTypeEnum Type { get { return ObjectTypeEnum.kMateConstraintObject; } }
    }

    public class FlushConstraint : AssemblyConstraint
    {
        internal FlushConstraint(Parameter offset) { Offset = offset; }
        public Parameter Offset { get; private set; }
        public override ObjectTypeEnum Type { get { return ObjectTypeEnum.kFlushConstraintObject; } }
    }

    public class AngleConstraint : AssemblyConstraint
    {
        internal AngleConstraint(Parameter angle) { Angle = angle; }
        public Parameter Angle { get; private set; }
        public override ObjectTypeEnum Type { get { return ObjectTypeEnum.kAngleConstraintObject; } }
    }

    public class InsertConstraint : AssemblyConstraint
    {
        public override ObjectTypeEnum Type { get { return ObjectTypeEnum.kInsertConstraintObject; } }
    }

    #region Attributes

    public class AttributeManager
    {
        // The set named AttributeSetName of each object, made on the objects that lack it.
        public AttributeSetsEnumerator OpenAttributeSets(ObjectCollection Objects, string AttributeSetName)
        {
            AttributeSetsEnumerator result = new AttributeSetsEnumerator();
            foreach (object o in Objects)
            {
                AttributeSets sets = ((IAttributable)o).AttributeSets;
                result.Items.Add(sets.get_NameIsUsed(AttributeSetName) ? sets[AttributeSetName] : sets.Add(AttributeSetName));
            }
            return result;
        }
    }

    public class AttributeSetsEnumerator : StandInList<AttributeSet> { }

    public class AttributeSets : StandInList<AttributeSet>
    {
        public bool get_NameIsUsed(string Name) { return Items.Exists(s => s.Name == Name); }
        [System.Runtime.CompilerServices.IndexerName("ItemByName")]
        public AttributeSet this[string Name] { get { return get_Item(Name); } }
        public AttributeSet get_Item(string Name)
        {
            return Find(s => s.Name == Name, "No attribute set named " + Name + ".");
        }
        public AttributeSet Add(string Name, bool CopyWithOwner = false)
        {
            if (get_NameIsUsed(Name)) throw new ArgumentException("The attribute set " + Name + " exists.");
            AttributeSet set = new AttributeSet(this, Name);
            Items.Add(set);
            return set;
        }
        internal void Remove(AttributeSet set) { Items.Remove(set); }
    }

    public class AttributeSet : StandInList<Attribute>
    {
        private AttributeSets m_parent;
        internal AttributeSet(AttributeSets parent, string name) { m_parent = parent; Name = name; }
        public string Name { get; private set; }
        public bool get_NameIsUsed(string AttributeName) { return Items.Exists(a => a.Name == AttributeName); }
        // Throws for a missing attribute.
        public Attribute this[string AttributeName]
        {
            get
            {
                return Find(x => x.Name == AttributeName, "No attribute named " + AttributeName + ".");
            }
        }
        /// <summary>
        /// ValueType is neither stored nor checked, so the value keeps whatever type it was given;
        /// Inventor stores the value as ValueType and reports it through the attribute's ValueType
        /// property.
        /// </summary>
        public Attribute Add(string AttributeName, ValueTypeEnum ValueType, object Value)
        {
            if (get_NameIsUsed(AttributeName)) throw new ArgumentException("The attribute " + AttributeName + " exists.");
            Attribute a = new Attribute(this, AttributeName, Value);
            Items.Add(a);
            return a;
        }
        public void Delete() { m_parent.Remove(this); }
        internal void Remove(Attribute a) { Items.Remove(a); }
    }

    public class Attribute
    {
        private AttributeSet m_parent;
        internal Attribute(AttributeSet parent, string name, object value) { m_parent = parent; Name = name; Value = value; }
        public string Name { get; private set; }
        // Keeps the type it was given.
        public object Value { get; set; }
        public void Delete() { m_parent.Remove(this); }
    }

    #endregion

    // A key taken from an object binds back to that object in that document.
    public class ReferenceKeyManager
    {
        /// <summary>
        /// A key is this object's index in the list, written as four bytes, and KeyContext plays no
        /// part in it, so a key binds only in this document object for as long as it lives;
        /// Inventor's reference keys bind again after the document is saved and reopened.
        /// </summary>
        private List<object> m_keyed = new List<object>();
        private int m_contexts;

        internal byte[] KeyOf(object o)
        {
            int i = m_keyed.IndexOf(o);
            if (i < 0) { m_keyed.Add(o); i = m_keyed.Count - 1; }
            return BitConverter.GetBytes(i);
        }
        public int CreateKeyContext() { return ++m_contexts; }
        public void SaveContextToArray(int KeyContext, ref byte[] ContextData) { ContextData = BitConverter.GetBytes(KeyContext); }
        public int LoadContextFromArray(ref byte[] ContextData) { return BitConverter.ToInt32(ContextData, 0); }
        /// <summary>
        /// KeyContext is ignored and MatchType is left as passed; Inventor sets MatchType to tell
        /// how well the key matched.
        /// </summary>
        public object BindKeyToObject(ref byte[] ReferenceKey, int KeyContext, ref object MatchType)
        {
            int i = ReferenceKey == null || ReferenceKey.Length < 4 ? -1 : BitConverter.ToInt32(ReferenceKey, 0);
            if (i < 0 || i >= m_keyed.Count) throw new ArgumentException("The reference key does not bind.");
            object o = m_keyed[i];
            if ((o is ComponentOccurrence && ((ComponentOccurrence)o).Deleted) || (o is AssemblyConstraint && ((AssemblyConstraint)o).Deleted))
                throw new ArgumentException("The object of the reference key was deleted.");
            return o;
        }
    }

    public class SelectSet : StandInList<object>
    {
        private _Document m_doc;
        internal SelectSet(_Document doc) { m_doc = doc; }
        public void Select(object Entity)
        {
            m_doc.DocumentEvents.FireChangeSelectSet(EventTimingEnum.kBefore);
            Items.Clear();
            Items.Add(Entity);
            m_doc.DocumentEvents.FireChangeSelectSet(EventTimingEnum.kAfter);
        }
        public void Clear() { Items.Clear(); }
    }

    public class HighlightSet : StandInList<object>
    {
        public void AddItem(object Item) { Items.Add(Item); }
        public void Clear() { Items.Clear(); }
    }

    public class ObjectCollection : StandInList<object>
    {
        public void Add(object Object) { Items.Add(Object); }
    }

    public class ObjectsEnumerator : StandInList<object>
    {
        internal ObjectsEnumerator(IEnumerable items) { foreach (object o in items) Items.Add(o); }
    }

    /// <summary>
    /// There is no Add here, so every map stays empty and get_Value throws for any name; Inventor's
    /// NameValueMap has Add and Insert to fill it.
    /// </summary>
    public class NameValueMap
    {
        private Dictionary<string, object> m_values = new Dictionary<string, object>();
        public object get_Value(string Name)
        {
            object v;
            if (!m_values.TryGetValue(Name, out v)) throw new ArgumentException("No value named " + Name + ".");
            return v;
        }
    }

    public class TransientObjects
    {
        public ObjectCollection CreateObjectCollection(object Collection = null)
        {
            ObjectCollection c = new ObjectCollection();
            if (Collection is IEnumerable) foreach (object o in (IEnumerable)Collection) c.Add(o);
            return c;
        }
    }

    #region Client graphics (kept, not rendered)

    public class GraphicsDataSetsCollection : StandInList<GraphicsDataSets>
    {
        public GraphicsDataSets this[string ClientId]
        {
            get
            {
                return Find(x => x.ClientId == ClientId, "No graphics data sets " + ClientId + ".");
            }
        }
        public GraphicsDataSets Add(string ClientId)
        {
            GraphicsDataSets s = new GraphicsDataSets(this, ClientId);
            Items.Add(s);
            return s;
        }
        internal void Remove(GraphicsDataSets s) { Items.Remove(s); }
    }

    public class GraphicsDataSets : StandInList<GraphicsDataSet>
    {
        private GraphicsDataSetsCollection m_parent;
        internal GraphicsDataSets(GraphicsDataSetsCollection parent, string clientId) { m_parent = parent; ClientId = clientId; }
        public string ClientId { get; private set; }
        public GraphicsCoordinateSet CreateCoordinateSet(int Id) { return Add(new GraphicsCoordinateSet(this, Id)); }
        public GraphicsColorSet CreateColorSet(int Id) { return Add(new GraphicsColorSet(this, Id)); }
        public void Delete() { m_parent.Remove(this); }
        private T Add<T>(T set) where T : GraphicsDataSet { Items.Add(set); return set; }
        internal void Remove(GraphicsDataSet set) { Items.Remove(set); }
    }

    public class GraphicsDataSet
    {
        private GraphicsDataSets m_parent;
        internal GraphicsDataSet(GraphicsDataSets parent, int id) { m_parent = parent; Id = id; }
        public int Id { get; private set; }
        public void Delete() { m_parent.Remove(this); }
    }

    public class GraphicsCoordinateSet : GraphicsDataSet
    {
        private SortedDictionary<int, Point> m_points = new SortedDictionary<int, Point>();
        internal GraphicsCoordinateSet(GraphicsDataSets parent, int id) : base(parent, id) { }
        public int Count { get { return m_points.Count; } }
        public Point this[int Index] { get { return m_points[Index].Copy(); } }
        public void Add(int Index, Point Point) { m_points[Index] = Point.Copy(); }
    }

    public class GraphicsColorSet : GraphicsDataSet
    {
        private SortedDictionary<int, byte[]> m_colors = new SortedDictionary<int, byte[]>();
        internal GraphicsColorSet(GraphicsDataSets parent, int id) : base(parent, id) { }
        public int Count { get { return m_colors.Count; } }
        public void Add(int Index, byte Red, byte Green, byte Blue) { m_colors[Index] = new[] { Red, Green, Blue }; }
    }

    public class ClientGraphicsCollection : StandInList<ClientGraphics>
    {
        public ClientGraphics this[string ClientId]
        {
            get
            {
                return Find(x => x.ClientId == ClientId, "No client graphics " + ClientId + ".");
            }
        }
        public ClientGraphics Add(string ClientId)
        {
            ClientGraphics g = new ClientGraphics(this, ClientId);
            Items.Add(g);
            return g;
        }
        internal void Remove(ClientGraphics g) { Items.Remove(g); }
    }

    public class ClientGraphics : StandInList<GraphicsNode>
    {
        private ClientGraphicsCollection m_parent;
        internal ClientGraphics(ClientGraphicsCollection parent, string clientId) { m_parent = parent; ClientId = clientId; }
        public string ClientId { get; private set; }
        public GraphicsNode AddNode(int Id)
        {
            GraphicsNode n = new GraphicsNode(this, Id);
            Items.Add(n);
            return n;
        }
        public void Delete() { m_parent.Remove(this); }
        internal void Remove(GraphicsNode n) { Items.Remove(n); }
    }

    public class GraphicsNode : StandInList<GraphicsPrimitive>
    {
        private ClientGraphics m_parent;
        internal GraphicsNode(ClientGraphics parent, int id) { m_parent = parent; Id = id; Visible = true; }
        public int Id { get; private set; }
        public bool Visible { get; set; }
        public LineStripGraphics AddLineStripGraphics()
        {
            LineStripGraphics l = new LineStripGraphics(this);
            Items.Add(l);
            return l;
        }
        public void Delete() { m_parent.Remove(this); }
        internal void Remove(GraphicsPrimitive p) { Items.Remove(p); }
    }

    public class GraphicsPrimitive
    {
        private GraphicsNode m_parent;
        internal GraphicsPrimitive(GraphicsNode parent) { m_parent = parent; Visible = true; }
        public bool Visible { get; set; }
        public bool BurnThrough { get; set; }
        public void Delete() { m_parent.Remove(this); }
    }

    public class LineStripGraphics : GraphicsPrimitive
    {
        internal LineStripGraphics(GraphicsNode parent) : base(parent) { }
        public GraphicsCoordinateSet CoordinateSet { get; set; }
        public GraphicsColorSet ColorSet { get; set; }
        public double LineWeight { get; set; }
    }

    #endregion
}
