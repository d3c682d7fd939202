using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A motion being played: its frame, and a turn of the whole pose about Y in degrees.
    /// </summary>
    public class BlendMotion
    {
        public BaseMotion Motion { get; set; }
        public BaseMotion MotionSub { get; set; }
        public float Frame { get; set; }
        public float AngleY { get; set; }

        public float TotalFrame
        {
            get { return Motion == null ? 0.0f : Motion.end_frame60 - Motion.start_frame60; }
        }

        public void reset()
        {
            Motion = null;
            MotionSub = null;
            Frame = 0.0f;
            AngleY = 0.0f;
        }

        public Vector3 play(float elapsed, LaSkeleton skel, bool haraMove)
        {
            return play_blend(elapsed, skel, 1.0f, haraMove);
        }

        /// <summary>
        /// Blends the pose at Frame over the skeleton's current one by blendPer. Returns the root
        /// movement, which is zero: placeholder motions and held poses carry none.
        /// </summary>
        public Vector3 play_blend(float elapsed, LaSkeleton skel, float blendPer, bool haraMove)
        {
            if (skel != null && Motion != null)
            {
                Motion.blend_to_skeleton(skel, Motion.start_frame60 + Frame, blendPer, AngleY);
                skel.apply_change_body_motion();
            }
            return Vector3.Zero;
        }
    }
}
