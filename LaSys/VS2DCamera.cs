using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Frames a box from the side: m_prevBox, the box framed, eases toward m_actorBBox, and the
    /// view is kept inside m_stageBBox. The near plane sits at NearRatio of the distance.
    /// </summary>
    public class VS2DCamera : Camera
    {
        public BoundingBox m_actorBBox;
        public BoundingBox m_prevBox;
        public BoundingBox m_stageBBox;
        public float NearRatio = 0.1f;

        public void operate(float elapsed)
        {
            float t = Math.Min(1, 3 * elapsed);
            m_prevBox.Min = Vector3.Lerp(m_prevBox.Min, m_actorBBox.Min, t);
            m_prevBox.Max = Vector3.Lerp(m_prevBox.Max, m_actorBBox.Max, t);
            Vector3 size = m_prevBox.Max - m_prevBox.Min;
            float tan = (float)Math.Tan(MathHelper.ToRadians(Fov) * 0.5f);
            float dist = Math.Max(size.Y * 0.5f / tan, size.X * 0.5f / (tan * Aspect)) + size.Z * 0.5f + 10;
            Vector3 centre = (m_prevBox.Min + m_prevBox.Max) * 0.5f;
            m_int = centre + keep_in_box(m_stageBBox, centre, dist);
            m_pos = m_int + Vector3.Backward * dist;
            m_near = dist * NearRatio;
        }
    }
}
