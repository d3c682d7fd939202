using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// An envelope: the vertices a skeleton node moves, with the node's reference pose.
    /// </summary>
    public class EnvlNode
    {
        public string m_name;
        public SkeletonNode m_skelNode;
        public Matrix m_matRefPos = Matrix.Identity;
        public Matrix m_matInv = Matrix.Identity;
        public WeightVertex[] m_wIndex = new WeightVertex[0];
    }
}
