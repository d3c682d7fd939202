using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Frames the two fighters at m_actorPos from the side, pulling back as they part, and
    /// never looking lower than 5 above GroundHeight.
    /// </summary>
    public class BattleCamera : Camera
    {
        public Vector3[] m_actorPos = new Vector3[2];
        public float GroundHeight;

        public void operate(float elapsed)
        {
            Vector3 mid = (m_actorPos[0] + m_actorPos[1]) * 0.5f;
            float halfW = Math.Abs(m_actorPos[0].X - m_actorPos[1].X) * 0.5f + 15;
            float dist = halfW / ((float)Math.Tan(MathHelper.ToRadians(Fov) * 0.5f) * Aspect);
            Vector3 interest = new Vector3(mid.X, Math.Max(mid.Y, GroundHeight) + 5, mid.Z);
            float t = Math.Min(1, 3 * elapsed);
            m_int = Vector3.Lerp(m_int, interest, t);
            m_pos = Vector3.Lerp(m_pos, interest + new Vector3(0, dist * 0.2f, dist), t);
        }
    }
}
