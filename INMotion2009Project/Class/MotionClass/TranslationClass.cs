/*
 * Motion that moves along a line. It identifies itself as "Translation" and converts the stored
 * velocity, amplitude and offset to SI units using the unit indices from MotionClass.
 */
using System;

namespace INMotion2009Project
{
    public class TranslationClass : MotionClass
    {
        public TranslationClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Translation";
        }

        public double GetVelocityInSI()
        {
            double velocityInSI = 0;
            double velocity = m_constantValue;

            // For example, 10 with index 1 gives 0.254 m/s.
            if (m_constantUnitIndex == 0)
            {
                velocityInSI = 0.001 * velocity; //millimeter/second
            }
            else { 
                velocityInSI = 0.0254 * velocity; //inch/second
            }

            return velocityInSI;
        }

        public double GetAmplitudeInSI()
        {
            double amplitudeInSI = 0;
            double amplitude = m_amplitudeValue;
            // For example, 5 with index 0 gives 0.005 m.
            if (m_amplitudeUnitIndex == 0)
            {
                amplitudeInSI = 0.001 * amplitude; //millimeter
            }
            else {  
                amplitudeInSI = 0.0254 * amplitude; //inch
            }

            return amplitudeInSI;
        }

        /// <summary>
        /// Offsets with a nonzero index are returned unchanged as radians. For example, 90 with
        /// index 0 gives about 1.5708.
        /// </summary>
        public double GetOffsetRadians()
        {
            double OffsetRadians = m_offsetValue;

            if (m_offsetUnitIndex == 0)
            {
                OffsetRadians *= (Math.PI / 180.0); //degrees 2 radians
            }

            return OffsetRadians;
        }

    }
}
