/*
 * Converts a rotation motion's constant speed, amplitude and offset from the units they were
 * entered in into radians.
 */
using System;

namespace INMotion2009Project
{
    public class RotationClass : MotionClass
    {
        public RotationClass(ConstraintClass _constraintClass)
            : base(_constraintClass)
        {
        }

        public override string GetNodeIdentifier()
        {
            return "Rotation";
        }

        public double GetConstantRotationRadiansPerSec()
        {
            double radiansPerSec = m_constantValue;

            // Index 0 is degrees per second; any other index is revolutions per minute, so 60 rpm
            // gives 2*pi, about 6.28 rad/s.
            if (m_constantUnitIndex == 0)
            {
                radiansPerSec *= (Math.PI / 180.0); //degrees/second
            }
            else
            {
                radiansPerSec *= (2.0 * Math.PI / 60.0); //revolutions/minute
            }

            return radiansPerSec;
        }

        public double GetAmplitudeRadians()
        {
            double amplitudeRadians = m_amplitudeValue;

            // Index 0 is degrees, so 90 gives about 1.571; any other index is taken as radians
            // already.
            if (m_amplitudeUnitIndex == 0)
            {
                amplitudeRadians *= (Math.PI / 180.0); //degrees 2 radians
            }

            return amplitudeRadians;
        }

        public double GetOffsetRadians()
        {
            double offsetRadians = m_offsetValue;

            // The offset follows the same rule as the amplitude.
            if (m_offsetUnitIndex == 0)
            {
                offsetRadians *= (Math.PI / 180.0); //degrees 2 radians
            }

            return offsetRadians;
        }
    }
}
