using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A tree of nodes, parents before children, placed in the world by the root transform and
    /// the whole-skeleton scale: world = node global * CharScaling.
    /// </summary>
    public class Skeleton
    {
        public List<SkeletonNode> m_skeletonNode = new List<SkeletonNode>();

        LaTransformObj m_root = new LaTransformObj();
        FloatObj m_skelAllScale = new FloatObj(1);
        Matrix m_charScaling = Matrix.Identity;

        /// <summary>
        /// The body's box in skeleton space (its stage-collision spheres), drawn while the art is absent.
        /// </summary>
        public BoundingBox Bounds;

        public List<SkeletonNode> Nodes
        {
            get { return m_skeletonNode; }
        }

        /// <summary>
        /// The node list, to which attached models are added with +=.
        /// </summary>
        public List<SkeletonNode> node
        {
            get { return m_skeletonNode; }
            set { m_skeletonNode = value; }
        }

        public LaTransformObj RootTransformObj
        {
            get { return m_root; }
        }

        public Vector3 RootPosition
        {
            get { return m_root.Position; }
            set { m_root.Position = value; }
        }

        public Vector3 RootRot
        {
            get { return m_root.Rot; }
            set { m_root.Rot = value; }
        }

        public Vector3 RootScale
        {
            get { return m_root.Scale; }
            set { m_root.Scale = value; }
        }

        public FloatObj SkelAllScaleObj
        {
            get { return m_skelAllScale; }
        }

        public float SkelAllScale
        {
            get { return m_skelAllScale.Value; }
            set { m_skelAllScale.Value = value; }
        }

        public Matrix CharScaling
        {
            get { return m_charScaling; }
        }

        /// <summary>
        /// The way the character faces (its local -Z) in world space, scaled with it.
        /// </summary>
        public Vector3 DirectionScaled
        {
            get { return Vector3.TransformNormal(Vector3.Forward, m_charScaling); }
        }

        /// <summary>
        /// A single root node, for objects that are placed but not animated.
        /// </summary>
        public static Skeleton create_skeleton_proto_only()
        {
            Skeleton skel = new Skeleton();
            skel.m_skeletonNode.Add(new SkeletonNode("root"));
            return skel;
        }

        public void calc_char_scaling_matrix()
        {
            m_charScaling = Matrix.CreateScale(SkelAllScale) * m_root.calc_matrix();
        }

        public virtual void calc_skeleton(float elapsed)
        {
            calc_char_scaling_matrix();
            foreach (SkeletonNode node in m_skeletonNode)
            {
                node.calc_global();
            }
        }

        public void copy_for_render()
        {
            foreach (SkeletonNode node in m_skeletonNode)
            {
                node.m_matForRender = node.m_matGlobal * m_charScaling;
            }
        }

        /// <summary>
        /// Takes the current pose as the bind pose skin weights are painted against.
        /// </summary>
        public void set_first_matrix()
        {
            foreach (SkeletonNode node in m_skeletonNode)
            {
                node.m_matFirstGlobal = node.m_matGlobal;
            }
        }

        public virtual void set_eye_target(bool bTarget, Vector3 target)
        {
        }

        /// <summary>
        /// Poses written to a change-body skeleton are carried over to this one.
        /// </summary>
        public virtual void apply_change_body_motion()
        {
        }

        /// <summary>
        /// Factor for the root movement a motion gives, for bodies of other proportions.
        /// </summary>
        public virtual float apply_change_body_motion_move()
        {
            return 1.0f;
        }

        public SkeletonNode find_node(string name)
        {
            return m_skeletonNode.Find(n => n.Name == name);
        }

        public int get_node_id(string name)
        {
            return m_skeletonNode.FindIndex(n => n.Name == name);
        }

        public int get_node_id(SkeletonNode node)
        {
            return m_skeletonNode.IndexOf(node);
        }

        /// <summary>
        /// Adds every node with its distance from pos (skeleton space), then sorts the list
        /// nearest first.
        /// </summary>
        public void get_near_node(Vector3 pos, List<KeyValuePair<float, SkeletonNode>> list)
        {
            foreach (SkeletonNode node in m_skeletonNode)
            {
                list.Add(new KeyValuePair<float, SkeletonNode>(
                    Vector3.Distance(pos, node.m_matGlobal.Translation), node));
            }
            list.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public void get_root_matrix(out Matrix mat)
        {
            mat = m_root.calc_matrix();
        }

        public Matrix get_global_matrix(int id)
        {
            return m_skeletonNode[id].m_matGlobal;
        }

        public void set_global_matrix(int id, ref Matrix mat)
        {
            m_skeletonNode[id].m_matGlobal = mat;
        }

        public void get_global_pos(int id, ref Vector3 pos)
        {
            pos = m_skeletonNode[id].m_matGlobal.Translation;
        }

        // Callers also ask with out; C# cannot overload on ref and out alone, so this form takes
        // the id unsigned.
        public void get_global_pos(uint id, out Vector3 pos)
        {
            pos = m_skeletonNode[(int)id].m_matGlobal.Translation;
        }

        public Matrix get_local_matrix(int id)
        {
            return m_skeletonNode[id].m_matLocal;
        }

        public void set_local_matrix(int id, Matrix mat)
        {
            m_skeletonNode[id].m_matLocal = mat;
        }

        public void get_local_pos(int id, ref Vector3 pos)
        {
            pos = m_skeletonNode[id].m_matLocal.Translation;
        }

        public float get_local_posx(int id)
        {
            return m_skeletonNode[id].m_matLocal.M41;
        }

        public float get_local_posy(int id)
        {
            return m_skeletonNode[id].m_matLocal.M42;
        }

        public float get_local_posz(int id)
        {
            return m_skeletonNode[id].m_matLocal.M43;
        }

        // The editor drags the whole skeleton through its root, which has no mirror side.
        public void move_scaling(Vector3 val, bool isSymmetric)
        {
            m_root.Scale += val;
        }

        public void move_rotation(Vector3 val, bool isSymmetric)
        {
            m_root.Rot += val;
        }

        public void move_translation(Vector3 val, bool isSymmetric)
        {
            m_root.Position += val;
        }
    }
}
