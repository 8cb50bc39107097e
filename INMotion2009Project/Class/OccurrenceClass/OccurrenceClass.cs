/*
 * Wraps one assembly occurrence for the IN-Motion browser and keeps its markers, giving them one
 * shared set of client graphics and data sets named from the occurrence's index. Markers are added
 * with running indices and are drawn or cleared through this class, which also updates the view.
 * For simulation, ConvertOccurrenceToCADSMPart turns a movable occurrence into a part of the given
 * CADSM assembly and carries over its placement with the translation in metres.
 */
using System.Collections.Generic;
using Inventor;
using INMotion2009;

namespace INMotion2009Project
{
    //One occurrence of the assembly in the IN-Motion browser, with its markers.
    public class OccurrenceClass
    {
        private ComponentOccurrence m_occurrence;
        private BrowserNode m_browserNode;
        /// <summary>
        /// Set after construction through MarkersBrowserNode.
        /// </summary>
        private BrowserNode m_markersBrowserNode;
        private string m_occurrenceName;
        private List<MarkerClass> m_markerClassList = new List<MarkerClass>();
        private GraphicsDataSets m_graphicsDataSetsMarker;
        private ClientGraphics m_clientGraphicsMarker;
        /// <summary>
        /// Null until conversion, and it stays null for a grounded occurrence.
        /// </summary>
        private CSMPart m_CADSMPart;

        public OccurrenceClass(int _index, ComponentOccurrence _occurrence, BrowserNode _browserNode, bool _isAssembly, string _occurrenceName, int _level, byte[] _refKey, byte[] _contextData, OccurrenceClass _parentSubAssyOccurrenceClass)
        {
            m_occurrence = _occurrence;
            m_browserNode = _browserNode;
            m_occurrenceName = _occurrenceName;

            //Graphics of the occurrence's markers, replacing those of an earlier session.
            AssemblyDocument _assemblyDocument = (AssemblyDocument)InventorButton.InventorApplication.ActiveDocument;
            string _graphicsIdentifier = "INMotionMarkers:" + _index;
            // Lookups or deletes that fail, for example when no earlier graphics carry this name,
            // are swallowed so that construction goes on.
            try
            {
                _assemblyDocument.GraphicsDataSetsCollection[_graphicsIdentifier].Delete();
                _assemblyDocument.ComponentDefinition.ClientGraphicsCollection[_graphicsIdentifier].Delete();
            }
            catch
            {
            }
            // All of this occurrence's markers draw into these two collections.
            m_graphicsDataSetsMarker = _assemblyDocument.GraphicsDataSetsCollection.Add(_graphicsIdentifier);
            m_clientGraphicsMarker = _assemblyDocument.ComponentDefinition.ClientGraphicsCollection.Add(_graphicsIdentifier);
        }

        public ComponentOccurrence Occurrence { get { return m_occurrence; } }
        public BrowserNode BrowserNode { get { return m_browserNode; } }
        public BrowserNode MarkersBrowserNode { get { return m_markersBrowserNode; } set { m_markersBrowserNode = value; } }
        public string OccurrenceName { get { return m_occurrenceName; } set { m_occurrenceName = value; } }
        public bool Grounded { get { return m_occurrence.Grounded; } }
        public List<MarkerClass> MarkerClassList { get { return m_markerClassList; } }
        public GraphicsDataSets GraphicsDataSetsMarker { get { return m_graphicsDataSetsMarker; } }
        public CSMPart CADSMPart { get { return m_CADSMPart; } }

        //Marker with transformation f in the occurrence's coordinates.
        public MarkerClass AddMarkerClass(BrowserNode _browserNode, Matrix _transformationf, bool _isDefaultMarker)
        {
            // The list count before adding becomes the marker's index, so markers are numbered 0,
            // 1, 2 and so on.
            MarkerClass _markerClass = new MarkerClass(m_markerClassList.Count, m_occurrence, _browserNode, _isDefaultMarker, false, InventorButton.InventorApplication, _transformationf);
            m_markerClassList.Add(_markerClass);
            return _markerClass;
        }

        //The occurrence's own origin.
        public void AddOriginMarkerClass(BrowserNode _browserNode)
        {
            // The identity matrix makes the marker frame coincide with the occurrence's origin.
            AddMarkerClass(_browserNode, InventorButton.InventorApplication.TransientGeometry.CreateMatrix(), false);
        }

        public void ShowMarker(MarkerClass _markerClass)
        {
            _markerClass.ShowMarker(m_graphicsDataSetsMarker, m_clientGraphicsMarker);
            // Updating the active view makes the change appear at once.
            InventorButton.InventorApplication.ActiveView.Update();
        }

        public void HideMarker(MarkerClass _markerClass)
        {
            _markerClass.ClearCoordinateSets();
            InventorButton.InventorApplication.ActiveView.Update();
        }

        //A movable occurrence becomes a CADSM part at its present pose (metres); a grounded one is the ground.
        public void ConvertOccurrenceToCADSMPart(CSMAssembly _aAssembly)
        {
            // Cleared first, so a grounded occurrence ends with no part even after an earlier
            // conversion.
            m_CADSMPart = null;
            if (m_occurrence.Grounded)
            {
                return;
            }
            m_CADSMPart = (CSMPart)_aAssembly.AddPart();
            m_CADSMPart.Name = m_occurrenceName;

            Matrix _transformation = m_occurrence.Transformation;
            double[] mff = new double[16];
            _transformation.GetMatrixData(ref mff);
            // Entries 3, 7 and 11 are the translation; Inventor works in centimetres, so 250 cm
            // becomes 2.5 m. The rotation entries stay as they are.
            mff[3] *= 0.01;
            mff[7] *= 0.01;
            mff[11] *= 0.01;
            m_CADSMPart.MFf = mff;
        }
    }
}
