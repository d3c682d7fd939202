using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A sphere swept along the edge from m_start (its centre before this move) to m_end (after
    /// it). m_local is its centre in the actor's space; the stage checks test it against blocks.
    /// </summary>
    public class ColiRaySphere : ColiEdge
    {
        public Vector3 m_local;
        public float m_radius;
    }
}
