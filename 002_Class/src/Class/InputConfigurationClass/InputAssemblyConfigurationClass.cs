using System.Collections.Generic;

namespace INMotion2009Project
{
    //The assembly's input pose: one configuration per occurrence, to go back to.
    public class InputAssemblyConfigurationClass
    {
        private int m_index;
        private List<InputOccurrenceConfigurationClass> m_occurrenceConfigurationClassList = new List<InputOccurrenceConfigurationClass>();

        public InputAssemblyConfigurationClass(int _index)
        {
            m_index = _index;
        }

        public List<InputOccurrenceConfigurationClass> OccurrenceConfigurationClassList
        {
            get { return m_occurrenceConfigurationClassList; }
        }

        public void AddOccurrenceConfiguration(InputOccurrenceConfigurationClass _inputOccurrenceConfigurationClass)
        {
            m_occurrenceConfigurationClassList.Add(_inputOccurrenceConfigurationClass);
        }
    }
}
