using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// One bone. m_matLocal is relative to Parent, m_matGlobal to the skeleton root, and
    /// m_matForRender is in world space. m_matDefault is the rest pose a motion without data
    /// returns to.
    /// </summary>
    public class SkeletonNode : LaObj
    {
        public SkeletonNode Parent;
        public ENodeType m_type = ENodeType.NODE_TYPE_0;
        public float m_boneLength;
        public Matrix m_matLocal = Matrix.Identity;
        public Matrix m_matDefault = Matrix.Identity;
        public Matrix m_matGlobal = Matrix.Identity;
        public Matrix m_matFirstGlobal = Matrix.Identity;
        public Matrix m_matForRender = Matrix.Identity;

        protected SkeletonNode()
        {
        }

        public SkeletonNode(string name)
        {
            m_name = name;
        }

        public static List<SkeletonNode> operator +(List<SkeletonNode> list, SkeletonNode node)
        {
            list.Add(node);
            return list;
        }

        public static SkeletonNode create(ref SkeletonData data)
        {
            SkeletonNode node = new SkeletonNode(data.m_name);
            node.m_type = data.m_type;
            node.m_matLocal = node.m_matDefault =
                LaTransformObj.rotation_xyz(data.m_rot) * Matrix.CreateTranslation(data.m_pos);
            return node;
        }

        public SkeletonOffset isSkeletonOffset()
        {
            return this as SkeletonOffset;
        }

        protected Matrix parent_matrix()
        {
            Matrix mat = Parent.m_matGlobal;
            if (Parent.m_type == ENodeType.NODE_TYPE_NON_SCALE)
            {
                mat.Right = Vector3.Normalize(mat.Right);
                mat.Up = Vector3.Normalize(mat.Up);
                mat.Backward = Vector3.Normalize(mat.Backward);
            }
            return mat;
        }

        public virtual void calc_global()
        {
            m_matGlobal = Parent == null ? m_matLocal : m_matLocal * parent_matrix();
        }
    }
}
