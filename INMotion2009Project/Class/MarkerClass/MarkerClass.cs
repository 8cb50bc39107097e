/*
 * Describes one marker and draws it as three client-graphics line strips. The stored frame f is
 * composed with the occurrence's placement to give the assembly frame, which RefreshMarkerSize
 * reads to place the axes at the session's marker length and thickness. ShowMarker must run first,
 * because it creates the node, the colour sets and the strips; ClearCoordinateSets removes them
 * again. Each data set takes a fresh id from GetNewDataSetId, so several markers can share one
 * GraphicsDataSets.
 */
using Inventor;
using INMotion2009;

namespace INMotion2009Project
{
    //One marker: a coordinate frame f in its occurrence (or in the assembly), drawn as its X, Y and Z axes.
    public class MarkerClass
    {
        /// <summary>
        /// Position of the marker in its owner's list; ShowMarker uses this value plus one as the
        /// graphics node id.
        /// </summary>
        private int m_index;
        private ComponentOccurrence m_occurrence;
        private BrowserNode m_browserNode;
        /// <summary>
        /// When this is true the marker has no occurrence, and f alone is returned as its assembly
        /// frame.
        /// </summary>
        private bool m_isOccurrenceNil;
        private Inventor.Application m_inventorApplication;
        /// <summary>
        /// The frame f relative to the occurrence; it is never changed here, because every
        /// composition works on a new matrix.
        /// </summary>
        private Matrix m_transformationMatrixf;
        private bool m_isShowMarker;
        private GraphicsNode m_graphicsNode;
        /// <summary>
        /// These three arrays are indexed 0, 1 and 2 for the X, Y and Z axes.
        /// </summary>
        private LineStripGraphics[] m_axisLines;
        private GraphicsColorSet[] m_axisColorSets;
        private GraphicsCoordinateSet[] m_axisCoordinateSets;
        private CSMMarker m_CADSMMarker;
        private TraceObjectClass m_traceObjectClass;
        private PlotCmdDlg m_plotCmdDlg;

        public MarkerClass(int _index, ComponentOccurrence _occurrence, BrowserNode _browserNode, bool _isDefaultMarker, bool _isOccurrenceNil, Inventor.Application _inventorApplication, Matrix _transformationf)
        {
            m_index = _index;
            m_occurrence = _occurrence;
            m_browserNode = _browserNode;
            m_isOccurrenceNil = _isOccurrenceNil;
            m_inventorApplication = _inventorApplication;
            m_transformationMatrixf = _transformationf;
        }

        public int Index { get { return m_index; } }
        public BrowserNode BrowserNode { get { return m_browserNode; } }
        public ComponentOccurrence Occurrence { get { return m_occurrence; } }
        public bool IsOccurrenceNil { get { return m_isOccurrenceNil; } }
        public bool IsShowMarker { get { return m_isShowMarker; } }
        public Matrix TransformationMatrixf { get { return m_transformationMatrixf; } }
        public CSMMarker CADSMMarker { get { return m_CADSMMarker; } set { m_CADSMMarker = value; } }
        public TraceObjectClass TraceObjectClass { get { return m_traceObjectClass; } set { m_traceObjectClass = value; } }
        public PlotCmdDlg PlotCmdDlg { get { return m_plotCmdDlg; } set { m_plotCmdDlg = value; } }

        //The marker's frame in the assembly, as its occurrence is placed now.
        public Matrix GetAssemblyTransformation()
        {
            // The occurrence is not read at all when m_isOccurrenceNil is true.
            return GetAssemblyTransformation(m_isOccurrenceNil ? null : m_occurrence.Transformation);
        }

        //The marker's frame in the assembly, its occurrence placed by _occurrenceTransformation (none for a marker without occurrence).
        public Matrix GetAssemblyTransformation(Matrix _occurrenceTransformation)
        {
            // Starting from a new identity matrix and post-multiplying by f gives a copy of f, so
            // TransformBy below does not alter the stored frame.
            Matrix _transformation = m_inventorApplication.TransientGeometry.CreateMatrix();
            _transformation.PostMultiplyBy(m_transformationMatrixf);
            if (_occurrenceTransformation != null)
            {
                _transformation.TransformBy(_occurrenceTransformation);
            }
            return _transformation;
        }

        public void ShowMarker(GraphicsDataSets _graphicsDataSets, ClientGraphics _clientGraphics)
        {
            // Showing the marker again first removes the old node, colour sets and coordinate
            // sets, so they do not pile up.
            if (m_isShowMarker)
            {
                ClearCoordinateSets();
            }
            // The rows are red, green and blue, for the X, Y and Z axes.
            byte[,] _colors = { { 255, 0, 0 }, { 0, 255, 0 }, { 0, 0, 255 } };
            // Node ids start at 1, so index 0 gets node 1.
            m_graphicsNode = _clientGraphics.AddNode(m_index + 1);
            m_axisLines = new LineStripGraphics[3];
            m_axisColorSets = new GraphicsColorSet[3];
            for (int i = 0; i < 3; i++)
            {
                m_axisColorSets[i] = _graphicsDataSets.CreateColorSet(GetNewDataSetId(_graphicsDataSets));
                // Each colour set holds a single colour, at index 1.
                m_axisColorSets[i].Add(1, _colors[i, 0], _colors[i, 1], _colors[i, 2]);
                m_axisLines[i] = m_graphicsNode.AddLineStripGraphics();
                m_axisLines[i].ColorSet = m_axisColorSets[i];
                m_axisLines[i].BurnThrough = true;
            }
            m_isShowMarker = true;
            // This step needs the line strips just created; calling RefreshMarkerSize before
            // ShowMarker would reach a null m_axisLines.
            RefreshMarkerSize(_graphicsDataSets);
        }

        //Draw the axes at the session's marker length and thickness.
        public void RefreshMarkerSize(GraphicsDataSets _graphicsDataSets)
        {
            MotionSessionClass _motionSessionClass = InventorButton.GetMotionSessionClass();
            // The old coordinate sets are deleted first, so repeated resizing leaves only the
            // current three.
            DeleteAxisCoordinateSets();

            Point _origin;
            Vector[] _axes = new Vector[3];
            GetAssemblyTransformation().GetCoordinateSystem(out _origin, out _axes[0], out _axes[1], out _axes[2]);
            m_axisCoordinateSets = new GraphicsCoordinateSet[3];
            for (int i = 0; i < 3; i++)
            {
                // Normalising before scaling gives every axis exactly MarkerLength, whatever scale
                // the frame matrix carries.
                _axes[i].Normalize();
                _axes[i].ScaleBy(_motionSessionClass.MarkerLength);
                // A new point is needed because TranslateBy changes a point in place, and _origin
                // is shared by all three axes.
                Point _end = m_inventorApplication.TransientGeometry.CreatePoint(_origin.X, _origin.Y, _origin.Z);
                _end.TranslateBy(_axes[i]);

                m_axisCoordinateSets[i] = _graphicsDataSets.CreateCoordinateSet(GetNewDataSetId(_graphicsDataSets));
                // Point 1 is the origin and point 2 is the axis tip, so each strip is a single
                // segment.
                m_axisCoordinateSets[i].Add(1, _origin);
                m_axisCoordinateSets[i].Add(2, _end);
                m_axisLines[i].CoordinateSet = m_axisCoordinateSets[i];
                m_axisLines[i].LineWeight = _motionSessionClass.MarkerThickness;
            }
        }

        public void ClearCoordinateSets()
        {
            DeleteAxisCoordinateSets();
            // The node and colour sets exist only after ShowMarker, so for a marker that was never
            // shown this only resets the flag.
            if (m_graphicsNode != null)
            {
                m_graphicsNode.Delete();
                m_graphicsNode = null;
                foreach (GraphicsColorSet _colorSet in m_axisColorSets)
                {
                    _colorSet.Delete();
                }
            }
            m_isShowMarker = false;
        }

        public void MakeMarkerVisible()
        {
            if (m_graphicsNode != null)
            {
                m_graphicsNode.Visible = true;
            }
        }

        public void MakeMarkerInvisible()
        {
            if (m_graphicsNode != null)
            {
                m_graphicsNode.Visible = false;
            }
        }

        private void DeleteAxisCoordinateSets()
        {
            if (m_axisCoordinateSets != null)
            {
                foreach (GraphicsCoordinateSet _coordinateSet in m_axisCoordinateSets)
                {
                    _coordinateSet.Delete();
                }
                // Set to null so that a second call does nothing.
                m_axisCoordinateSets = null;
            }
        }

        //An id that no data set in _graphicsDataSets has.
        public static int GetNewDataSetId(GraphicsDataSets _graphicsDataSets)
        {
            // Returns one more than the largest id present: ids 1, 2 and 5 give 6, and an empty
            // collection gives 1. Each new set joins the collection, so calls made one after
            // another keep rising.
            int _id = 0;
            foreach (GraphicsDataSet _dataSet in _graphicsDataSets)
            {
                if (_dataSet.Id > _id)
                {
                    _id = _dataSet.Id;
                }
            }
            return _id + 1;
        }
    }
}
