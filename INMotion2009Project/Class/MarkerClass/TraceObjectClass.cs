/*
 * Draws a marker's trace as one line strip whose coordinate set grows by one point at a time and
 * is emptied by replacing the set.
 */
using Inventor;

namespace INMotion2009Project
{
    //A marker's trace: a line strip through the positions the marker passes during playback.
    public class TraceObjectClass
    {
        private GraphicsDataSets m_graphicsDataSets;
        private GraphicsCoordinateSet m_coordinateSet;
        private LineStripGraphics m_lineStrip;

        public TraceObjectClass(GraphicsDataSets _graphicsDataSets, ClientGraphics _clientGraphics)
        {
            m_graphicsDataSets = _graphicsDataSets;
            // The node id is one past the current count of nodes.
            GraphicsNode _graphicsNode = _clientGraphics.AddNode(_clientGraphics.Count + 1);
            m_lineStrip = _graphicsNode.AddLineStripGraphics();
            m_lineStrip.BurnThrough = true;
            // Creates the first coordinate set; m_coordinateSet is still null here, so nothing is
            // deleted.
            ClearCoordinateSet();
        }

        public GraphicsCoordinateSet CoordinateSet
        {
            get { return m_coordinateSet; }
        }

        public void AddPoint(Point _point)
        {
            // Indices are 1-based, so Count + 1 appends after the last point.
            m_coordinateSet.Add(m_coordinateSet.Count + 1, _point);
        }

        public void ClearCoordinateSet()
        {
            if (m_coordinateSet != null)
            {
                m_coordinateSet.Delete();
            }
            m_coordinateSet = m_graphicsDataSets.CreateCoordinateSet(MarkerClass.GetNewDataSetId(m_graphicsDataSets));
            m_lineStrip.CoordinateSet = m_coordinateSet;
        }
    }
}
