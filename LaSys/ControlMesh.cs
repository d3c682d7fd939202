using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A cage of vertices skinned to the skeleton: m_vertex is the edited model-space shape,
    /// m_runVertex the skinned result of the last update.
    /// </summary>
    public class ControlMesh
    {
        public string Name;
        public Vector3[] m_vertex = new Vector3[0];
        public Vector3[] m_runVertex = new Vector3[0];
        public int[] m_selectVert = new int[0];
        public Matrix[] m_matRefPose = new Matrix[0];
        public ShellEnvl m_shellEnvl = new ShellEnvl();
        public CurveEffector CurveEffector;

        public int[] SelectVert
        {
            get { return m_selectVert; }
        }

        public int vertex_num
        {
            get { return m_vertex.Length; }
        }

        /// <summary>
        /// Records the skeleton's current global matrices as the pose the envelopes bind to.
        /// </summary>
        public Skeleton reference_pose
        {
            set { m_matRefPose = value.Nodes.Select(n => n.m_matGlobal).ToArray(); }
        }

        public Vector3 select_tag_center
        {
            get
            {
                Vector3 c = Vector3.Zero;
                foreach (int i in m_selectVert) c += m_runVertex[i];
                return m_selectVert.Length > 0 ? c / m_selectVert.Length : c;
            }
        }

        protected virtual Vector3[] shaped_vertex()
        {
            return m_vertex;
        }

        /// <summary>
        /// Skins the shaped vertices: each weighted envelope moves a vertex from its reference
        /// pose to its node's current pose; unweighted vertices stay as they are.
        /// </summary>
        public void update(Skeleton skel)
        {
            Vector3[] src = shaped_vertex();
            var sum = new Vector3[src.Length];
            var weight = new float[src.Length];
            foreach (var envl in m_shellEnvl)
            {
                Matrix m = envl.m_matInv * envl.m_skelNode.m_matGlobal;
                foreach (var w in envl.m_wIndex)
                {
                    sum[w.m_nVertex] += Vector3.Transform(src[w.m_nVertex], m) * w.m_fWeight;
                    weight[w.m_nVertex] += w.m_fWeight;
                }
            }
            m_runVertex = new Vector3[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                m_runVertex[i] = weight[i] > 0 ? sum[i] / weight[i] : src[i];
            }
        }

        /// <summary>
        /// Selects the vertices whose screen position lies in rect: replacing the selection, adding
        /// to it, or removing from it.
        /// </summary>
        public void select_tag(Rectangle rect, Camera cam, UniteCommand com, bool add, bool remove, Skeleton skel)
        {
            var r = new Rectangle(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Abs(rect.Width), Math.Abs(rect.Height));
            var viewport = LaGraphic.graphics_device.Viewport;
            var hit = Enumerable.Range(0, m_runVertex.Length).Where(i =>
            {
                Vector3 p = viewport.Project(m_runVertex[i], cam.m_proj, cam.m_view, skel.CharScaling);
                return r.Contains((int)p.X, (int)p.Y);
            });
            if (remove) m_selectVert = m_selectVert.Except(hit).ToArray();
            else if (add) m_selectVert = m_selectVert.Union(hit).ToArray();
            else m_selectVert = hit.ToArray();
        }

        public void move_select_vert(Vector3 val)
        {
            foreach (int i in m_selectVert) m_vertex[i] += val;
        }

        public void scale_select_vert(Vector3 val, Vector3 center)
        {
            foreach (int i in m_selectVert) m_vertex[i] = center + (m_vertex[i] - center) * (Vector3.One + val);
        }

        /// <summary>
        /// Rotates the selection about center by val (radians about X, Y and Z).
        /// </summary>
        public void rot_select_vert(Vector3 val, Vector3 center)
        {
            Matrix rot = Matrix.CreateRotationX(val.X) * Matrix.CreateRotationY(val.Y) * Matrix.CreateRotationZ(val.Z);
            foreach (int i in m_selectVert) m_vertex[i] = center + Vector3.Transform(m_vertex[i] - center, rot);
        }

        /// <summary>
        /// One line per envelope: the node name, then vertex:weight pairs.
        /// </summary>
        public void save_envl(string path, Skeleton skel)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, m_shellEnvl.Select(e =>
                e.m_name + "\t" + string.Join(" ", e.m_wIndex.Select(w => w.m_nVertex + ":" + w.m_fWeight.ToString(CultureInfo.InvariantCulture)))));
        }
    }
}
