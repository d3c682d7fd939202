using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// One curve effector: a run of shell vertices moved by keyed offsets, placed relative to
    /// the skeleton nodes LocalID and ReferenceID.
    /// </summary>
    public class CE_Node
    {
        const int CONTROL_POINT_NUM = 3;

        public string Name;
        public BoolObj m_select = new BoolObj(false);
        public int LocalID;
        public int ReferenceID;
        public FloatObj[] ControlPointParameter = new FloatObj[CONTROL_POINT_NUM];
        public List<CE_Key> Keys = new List<CE_Key>();
        Vector3[] m_runVertex = new Vector3[0];

        public CE_Node()
        {
            for (int i = 0; i < CONTROL_POINT_NUM; i++) ControlPointParameter[i] = new FloatObj(i + 1);
        }

        public bool Select
        {
            get { return m_select.Value; }
        }

        /// <summary>
        /// The centre of the run plus the first key's offset.
        /// </summary>
        public Vector3 EffectorPos
        {
            get
            {
                Vector3 pos = Vector3.Zero;
                foreach (var v in m_runVertex) pos += v;
                if (m_runVertex.Length > 0) pos /= m_runVertex.Length;
                return Keys.Count > 0 ? pos + Keys[0].m_effectorVector.Value : pos;
            }
        }

        public void create(Skeleton skel, Vector3[] runVertex, string name)
        {
            Name = name;
            m_runVertex = runVertex;
        }

        public CE_Key add_key(string name)
        {
            var key = new CE_Key(name, CONTROL_POINT_NUM);
            Keys.Add(key);
            return key;
        }

        public CE_Key find_key(string name)
        {
            return Keys.Find(k => k.Name == name);
        }

        /// <summary>
        /// From the LocalID node to the ReferenceID node, in world space.
        /// </summary>
        public Vector3 get_ref_vector(Skeleton skel, bool normalize)
        {
            Vector3 local = Vector3.Zero, reference = Vector3.Zero;
            skel.get_global_pos(LocalID, ref local);
            skel.get_global_pos(ReferenceID, ref reference);
            Vector3 v = reference - local;
            return normalize && v != Vector3.Zero ? Vector3.Normalize(v) : v;
        }

        /// <summary>
        /// Runs the curve the other way.
        /// </summary>
        public void inverse_run_vertex()
        {
            System.Array.Reverse(m_runVertex);
        }
    }
}
