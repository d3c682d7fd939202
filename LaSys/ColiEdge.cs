using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A segment in the world, from m_start to m_end.
    /// </summary>
    public class ColiEdge
    {
        public Vector3 m_start;
        public Vector3 m_end;

        public void set_pos(Vector3 start, Vector3 end)
        {
            m_start = start;
            m_end = end;
        }
    }
}
