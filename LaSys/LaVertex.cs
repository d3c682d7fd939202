using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A point bound to shell vertices: the weighted sum of the vertices, pushed Depth along
    /// their depth vectors, plus m_fitVertex.
    /// </summary>
    public class LaVertex
    {
        public Vector3 m_fitVertex;
        public float Depth;
        public int m_weightNum;
        public int[] m_index = new int[0];
        public float[] m_weight = new float[0];

        public int allocate
        {
            set
            {
                m_weightNum = value;
                m_index = new int[value];
                m_weight = new float[value];
            }
        }

        /// <summary>
        /// The frame at the point: Y along the depth, X along the tangent.
        /// </summary>
        public void calc_matrix(ref Matrix mat, ref Vector3[] shell, ref Vector3[] depth, ref Vector3[] tangent)
        {
            Vector3 pos = m_fitVertex, up = Vector3.Zero, side = Vector3.Zero;
            for (int i = 0; i < m_weightNum; i++)
            {
                int id = m_index[i];
                if (id >= shell.Length) continue;
                pos += (shell[id] + depth[id] * Depth) * m_weight[i];
                up += depth[id] * m_weight[i];
                side += tangent[id] * m_weight[i];
            }
            if (up == Vector3.Zero || side == Vector3.Zero)
            {
                mat = Matrix.CreateTranslation(pos);
                return;
            }
            up.Normalize();
            Vector3 forward = Vector3.Normalize(Vector3.Cross(side, up));
            side = Vector3.Cross(up, forward);
            mat = Matrix.Identity;
            mat.Right = side;
            mat.Up = up;
            mat.Backward = forward;
            mat.Translation = pos;
        }
    }
}
