using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A still motion holding one captured pose, blended from when an action changes.
    /// </summary>
    public class PoseMotion : BaseMotion
    {
        Matrix[] m_pose;

        public PoseMotion()
            : base("Pose")
        {
        }

        public void init_node_info()
        {
            m_pose = new Matrix[0];
        }

        /// <summary>
        /// Captures the skeleton's current local pose.
        /// </summary>
        public LaSkeleton pose_info
        {
            set { m_pose = value.m_skeletonNode.ConvertAll(n => n.m_matLocal).ToArray(); }
        }

        public override float end_frame60
        {
            get { return 0.0f; }
        }

        protected override Matrix local_pose(SkeletonNode node, int id, float frame)
        {
            return id < m_pose.Length ? m_pose[id] : node.m_matLocal;
        }
    }
}
