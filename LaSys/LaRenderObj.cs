/*
 * Position, Rot, Scale and Matrix all read and write the skeleton's root transform, so the
 * object's place lives only in m_skel. RenderVisibility is a plain value kept apart from
 * Visibility.
 */
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A drawn object: its skeleton, whose root transform is the object's place in the world,
    /// and the models attached to it.
    /// </summary>
    public class LaRenderObj : LaObj
    {
        protected BoolObj m_visibility = new BoolObj(true);
        protected Skeleton m_skel = Skeleton.create_skeleton_proto_only();
        protected AttachContext m_attachContext;
        string m_folderName;

        /// <summary>
        /// alphaFolderName is not kept; only folderName names the folder and builds the attach
        /// context.
        /// </summary>
        public LaRenderObj(string folderName, string alphaFolderName)
        {
            m_folderName = folderName;
            m_attachContext = new AttachContext(folderName);
        }

        public bool Visibility
        {
            get { return m_visibility.Value; }
            set { m_visibility.Value = value; }
        }

        /// <summary>
        /// Visibility as taken for the frame being drawn.
        /// </summary>
        public bool RenderVisibility { get; set; }

        public string FolderName
        {
            get { return m_folderName; }
        }

        public AttachContext AttachContext
        {
            get { return m_attachContext; }
        }

        public Skeleton Skeleton
        {
            get { return m_skel; }
            // Swapping the skeleton also moves the object, since every placement property goes
            // through m_skel.
            set { m_skel = value; }
        }

        public Vector3 Position
        {
            get { return m_skel.RootPosition; }
            set { m_skel.RootPosition = value; }
        }

        public Vector3 Rot
        {
            get { return m_skel.RootRot; }
            set { m_skel.RootRot = value; }
        }

        public Vector3 Scale
        {
            get { return m_skel.RootScale; }
            set { m_skel.RootScale = value; }
        }

        public Matrix Matrix
        {
            // The getter computes the matrix from the root transform each time; the setter stores
            // a matrix on it directly.
            get { return m_skel.RootTransformObj.calc_matrix(); }
            set { m_skel.RootTransformObj.Matrix = value; }
        }

        /// <summary>
        /// Middle of the box around the skeleton's nodes, in world space.
        /// </summary>
        public Vector3 Center
        {
            get
            {
                // CharScaling is recomputed first, so the box is transformed by the current
                // scaling.
                m_skel.calc_char_scaling_matrix();
                Vector3 min = new Vector3(float.MaxValue);
                Vector3 max = new Vector3(float.MinValue);
                // With nodes at (0,0,0) and (2,4,0), the midpoint is (1,2,0). With no nodes,
                // MaxValue and MinValue cancel to a midpoint of zero.
                foreach (SkeletonNode node in m_skel.Nodes)
                {
                    min = Vector3.Min(min, node.m_matGlobal.Translation);
                    max = Vector3.Max(max, node.m_matGlobal.Translation);
                }
                return Vector3.Transform((min + max) * 0.5f, m_skel.CharScaling);
            }
        }
    }
}
