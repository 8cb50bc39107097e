/*
 * Keeps one occurrence's placement matrix for a saved input pose; Transformation returns the same
 * Matrix object the constructor was given.
 */
using Inventor;

namespace INMotion2009Project
{
    public class InputOccurrenceConfigurationClass
    {
        private Matrix m_transformation;

        public InputOccurrenceConfigurationClass(int _index, Matrix _transformation)
        {
            m_transformation = _transformation;
        }

        public Matrix Transformation
        {
            get { return m_transformation; }
        }
    }
}
