using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// How one part of an InterpCamera eases to a new target: over m_time seconds, after
    /// m_delay seconds. A time of 0 goes at once.
    /// </summary>
    public struct SCamInterp
    {
        public float m_time;
        public float m_delay;

        public SCamInterp(float time, float delay)
        {
            m_time = time;
            m_delay = delay;
        }

        /// <summary>
        /// How far along the ease is, 0 to 1, elapsed seconds after it began.
        /// </summary>
        public float ratio(float elapsed)
        {
            return m_time <= 0 ? 1 : MathHelper.SmoothStep(0, 1, MathHelper.Clamp((elapsed - m_delay) / m_time, 0, 1));
        }
    }
}
