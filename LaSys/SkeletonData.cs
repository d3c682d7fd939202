using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Rest pose of one node as a table row: rotation in degrees applied in x, y, z order, then
    /// the position.
    /// </summary>
    public struct SkeletonData
    {
        public string m_name;
        public Vector3 m_rot;
        public Vector3 m_pos;
        public ENodeType m_type;

        public SkeletonData(string name, float rx, float ry, float rz, float px, float py, float pz, ENodeType type)
        {
            m_name = name;
            m_rot = new Vector3(rx, ry, rz);
            m_pos = new Vector3(px, py, pz);
            m_type = type;
        }
    }
}
