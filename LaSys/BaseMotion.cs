using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A motion: a length in 60 fps frames and the local pose of each node at a frame, written
    /// to the change-body skeleton when there is one. The motion data is art and absent: this
    /// base is the placeholder that holds the rest pose.
    /// </summary>
    public class BaseMotion : LaObj
    {
        // An action with no motion runs ActionNode's default 100 frames; a motion without its
        // data keeps that length.
        const float PlaceholderFrames = 100.0f;

        public BaseMotion(string name)
        {
            m_name = name;
        }

        public virtual float start_frame60
        {
            get { return 0.0f; }
        }

        public virtual float end_frame60
        {
            get { return PlaceholderFrames; }
        }

        protected virtual Matrix local_pose(SkeletonNode node, int id, float frame)
        {
            return node.m_matDefault;
        }

        public void motion_set_to_skeleton(LaSkeleton skel, float prevFrame, float frame, bool haraMove)
        {
            blend_to_skeleton(skel, frame, 1.0f, 0.0f);
        }

        /// <summary>
        /// Moves each node's local pose toward the motion's at frame by weight (0 keeps the
        /// current pose, 1 takes the motion's), turning the root by angleY degrees.
        /// </summary>
        public void blend_to_skeleton(LaSkeleton skel, float frame, float weight, float angleY)
        {
            if (weight <= 0.0f)
            {
                return;
            }
            LaSkeleton target = skel.change_body ?? skel;
            for (int i = 0; i < target.m_skeletonNode.Count; i++)
            {
                SkeletonNode node = target.m_skeletonNode[i];
                Matrix pose = local_pose(node, i, frame);
                if (i == 0)
                {
                    pose *= Matrix.CreateRotationY(MathHelper.ToRadians(angleY));
                }
                node.m_matLocal = weight >= 1.0f ? pose : blend(node.m_matLocal, pose, weight);
            }
        }

        static Matrix blend(Matrix from, Matrix to, float weight)
        {
            Vector3 s0, s1, t0, t1;
            Quaternion r0, r1;
            from.Decompose(out s0, out r0, out t0);
            to.Decompose(out s1, out r1, out t1);
            return Matrix.CreateScale(Vector3.Lerp(s0, s1, weight))
                * Matrix.CreateFromQuaternion(Quaternion.Slerp(r0, r1, weight))
                * Matrix.CreateTranslation(Vector3.Lerp(t0, t1, weight));
        }
    }
}
