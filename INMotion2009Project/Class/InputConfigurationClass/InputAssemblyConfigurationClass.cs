using System.Collections.Generic;

namespace INMotion2009Project
{
    //The assembly's input pose: one configuration per occurrence, to go back to.
    public class InputAssemblyConfigurationClass
    {
        /// <summary>
        /// Configurations are kept in the order they are added; only its position ties an entry to
        /// its occurrence.
        /// </summary>
        private List<InputOccurrenceConfigurationClass> m_occurrenceConfigurationClassList = new List<InputOccurrenceConfigurationClass>();

        //_index: its number in the session's list, which keeps the order
        public InputAssemblyConfigurationClass(int _index)
        {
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
