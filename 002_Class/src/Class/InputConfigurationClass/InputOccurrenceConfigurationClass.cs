using Inventor;

namespace INMotion2009Project
{
    public class InputOccurrenceConfigurationClass
    {
        private int m_index;
        private Matrix m_transformation;

        public InputOccurrenceConfigurationClass(int _index, Matrix _transformation)
        {
            m_index = _index;
            m_transformation = _transformation;
        }

        public Matrix Transformation
        {
            get { return m_transformation; }
        }
    }
}
