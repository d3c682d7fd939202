using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using static LaSys.WindowSys;

namespace LaSys
{
    /// <summary>
    /// A shell: a control mesh with blend shapes (offsets per vertex, weighted by ShapeWeight),
    /// vertex clusters and the editor windows its shapes are sorted into.
    /// </summary>
    public class LaShell : ControlMesh
    {
        public class ClusterList : List<ShellCluster>
        {
            public static ClusterList operator -(ClusterList list, ShellCluster cluster)
            {
                list.Remove(cluster);
                return list;
            }
        }

        public class ShapeList : List<Vector3[]>
        {
            public LaShell m_owner;

            public static ShapeList operator -(ShapeList list, int shapeID)
            {
                list.m_owner.remove_shape(shapeID);
                return list;
            }
        }

        public BoolObj m_select = new BoolObj(false);
        public BoolObj AutoLinearShape = new BoolObj(false);
        public LaShell CommonShape;
        public LaShell ConnectShell;
        public bool EyeParamInclude;
        public string ShapeCategory;
        public List<ShellEyeParam> m_eyeParam;
        public List<Window> m_winShapeCategory = new List<Window>();
        public ShapeList m_shape;
        ShapeWeight m_shapeWeight = new ShapeWeight();
        ClusterList m_clusters = new ClusterList();

        public LaShell()
        {
            m_shape = new ShapeList();
            m_shape.m_owner = this;
        }

        public ShapeWeight ShapeWeight
        {
            get { return m_shapeWeight; }
        }

        public List<Window> ShapeCategoryWindows
        {
            get { return m_winShapeCategory; }
        }

        /// <summary>
        /// The shell's own window, which holds the shapes of no category.
        /// </summary>
        public Window ShapeNoCategoryWindow
        {
            get { return m_winShapeCategory[0]; }
        }

        public ShapeList shape
        {
            get { return m_shape; }
            set { m_shape = value; }
        }

        public ClusterList Clusters
        {
            get { return m_clusters; }
        }

        public ClusterList cluster
        {
            get { return m_clusters; }
            set { m_clusters = value; }
        }

        protected override Vector3[] shaped_vertex()
        {
            var v = (Vector3[])m_vertex.Clone();
            for (int s = 0; s < m_shape.Count && s < m_shapeWeight.m_weight.Count; s++)
            {
                float w = m_shapeWeight.m_weight[s].Value;
                for (int i = 0; i < v.Length; i++) v[i] += m_shape[s][i] * w;
            }
            return v;
        }

        /// <summary>
        /// Appends an empty shape at weight 0 (and its eye offsets when the shell has them).
        /// </summary>
        public void add_shape()
        {
            m_shape.Add(new Vector3[vertex_num]);
            m_shapeWeight.m_weight.Add(new FloatObj(0));
            if (EyeParamInclude) m_eyeParam.Add(new ShellEyeParam());
        }

        /// <summary>
        /// Drops a shape. The weight of a shared CommonShape is left for the caller to drop once.
        /// </summary>
        public void remove_shape(int shapeID)
        {
            m_shape.RemoveAt(shapeID);
            if (CommonShape == null) m_shapeWeight.m_weight.RemoveAt(shapeID);
            if (m_eyeParam != null && shapeID < m_eyeParam.Count) m_eyeParam.RemoveAt(shapeID);
        }

        /// <summary>
        /// Makes the shape the current blend of all shapes.
        /// </summary>
        public void replace_shape(int shapeID)
        {
            Vector3[] blend = shaped_vertex();
            for (int i = 0; i < blend.Length; i++) m_shape[shapeID][i] = blend[i] - m_vertex[i];
        }

        /// <summary>
        /// Clears the shape weights the category windows edit, before a saved avatar sets them.
        /// </summary>
        public void make_category_data()
        {
            foreach (var w in m_shapeWeight.m_weight) w.Value = 0;
            m_shapeWeight.m_linearWeight.Value = 0;
        }

        public ShellCluster add_cluster(string name)
        {
            var c = new ShellCluster(name, m_selectVert);
            m_clusters.Add(c);
            return c;
        }

        public ShellCluster find_cluster(string name)
        {
            return m_clusters.Find(c => c.Name == name);
        }

        public List<Vector3> get_run_vertex(ShellCluster c)
        {
            return c.m_index.ConvertAll(i => m_runVertex[i]);
        }

        /// <summary>
        /// Bakes the current blend of the cluster's vertices into the shell and clears their shape
        /// offsets.
        /// </summary>
        public void override_cluster(ShellCluster c)
        {
            Vector3[] blend = shaped_vertex();
            foreach (int i in c.m_index)
            {
                m_vertex[i] = blend[i];
                foreach (var s in m_shape) s[i] = Vector3.Zero;
            }
        }

        public void create_curve_eff(Skeleton skel)
        {
            CurveEffector = new CurveEffector();
            foreach (var c in m_clusters)
            {
                var node = new CE_Node();
                node.create(skel, get_run_vertex(c).ToArray(), c.Name);
                CurveEffector.Effectors.Add(node);
            }
        }

        /// <summary>
        /// One line per category window: its name and the shapes it holds.
        /// </summary>
        public void save_category_date(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, m_winShapeCategory.Select(w =>
                w.Name + "\t" + string.Join(" ", w.Values.Where(v => v.Name.StartsWith("Shape") && v.Tag is int).Select(v => v.Name))));
        }

        /// <summary>
        /// The vertices ("v x y z"), then each shape's offsets after a "shape" line.
        /// </summary>
        public void save_shell(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var lines = new List<string>();
            lines.AddRange(m_vertex.Select(v => "v " + text(v)));
            foreach (var s in m_shape)
            {
                lines.Add("shape");
                lines.AddRange(s.Select(v => "d " + text(v)));
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// A shell as save_shell writes it, named after its file.
        /// </summary>
        public static LaShell load(string path)
        {
            var shell = new LaShell { Name = Path.GetFileNameWithoutExtension(path) };
            string[] lines = File.ReadAllLines(path);
            shell.m_vertex = lines.Where(l => l.StartsWith("v ")).Select(vector).ToArray();
            shell.m_runVertex = (Vector3[])shell.m_vertex.Clone();
            int i = 0;
            foreach (string line in lines)
            {
                if (line == "shape")
                {
                    shell.add_shape();
                    i = 0;
                }
                else if (line.StartsWith("d "))
                {
                    shell.m_shape[shell.m_shape.Count - 1][i++] = vector(line);
                }
            }
            return shell;
        }

        static Vector3 vector(string line)
        {
            var c = System.Globalization.CultureInfo.InvariantCulture;
            string[] w = line.Split(' ');
            return new Vector3(float.Parse(w[1], c), float.Parse(w[2], c), float.Parse(w[3], c));
        }

        static string text(Vector3 v)
        {
            var c = System.Globalization.CultureInfo.InvariantCulture;
            return v.X.ToString(c) + " " + v.Y.ToString(c) + " " + v.Z.ToString(c);
        }
    }
}
