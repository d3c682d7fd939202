using Microsoft.Xna.Framework;

namespace LaSys
{
    public class LaSkeletonBrush
    {
        public virtual void init_skeleton() { }
        public virtual void set_all_bone_length() { }
        public virtual void calc_skeleton(float elapsed) { }
        public virtual void set_eye_target(bool bTarget, Vector3 target) { }
    }
}
