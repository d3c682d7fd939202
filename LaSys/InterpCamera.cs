using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A camera that eases to a new target: after change_target, the interest and the position
    /// blend from where they were to where the camera now wants them, each across (X, Z) and up
    /// (Y) on its own SCamInterp.
    /// </summary>
    public class InterpCamera : Camera
    {
        SCamInterp[] m_interp = new SCamInterp[4];
        float m_interpTime;
        Vector3 m_fromInt;
        Vector3 m_fromPos;

        public void change_target(SCamInterp interest, SCamInterp interestY, SCamInterp position, SCamInterp positionY)
        {
            m_interp = new[] { interest, interestY, position, positionY };
            m_interpTime = 0;
            m_fromInt = m_int;
            m_fromPos = m_pos;
        }

        public void change_target(float time0, float delay0, float time1, float delay1, float time2, float delay2, float time3, float delay3)
        {
            change_target(new SCamInterp(time0, delay0), new SCamInterp(time1, delay1), new SCamInterp(time2, delay2), new SCamInterp(time3, delay3));
        }

        protected void move_to(Vector3 interest, Vector3 pos, float elapsed)
        {
            m_interpTime += elapsed;
            m_int = blend(m_fromInt, interest, m_interp[0], m_interp[1]);
            m_pos = blend(m_fromPos, pos, m_interp[2], m_interp[3]);
        }

        Vector3 blend(Vector3 from, Vector3 to, SCamInterp across, SCamInterp up)
        {
            float t = across.ratio(m_interpTime);
            return new Vector3(MathHelper.Lerp(from.X, to.X, t), MathHelper.Lerp(from.Y, to.Y, up.ratio(m_interpTime)), MathHelper.Lerp(from.Z, to.Z, t));
        }
    }
}
