using LaSys;

namespace SyriVo
{
    public static partial class Operation
    {
        /// <summary>
        /// Puts the active actor's bones back to their default lengths after the body type
        /// changed.
        /// </summary>
        static void reflesh_bone_info()
        {
            LaSkeleton skel = ActiveActor == null ? null : ActiveActor.Skeleton as LaSkeleton;
            if (skel != null)
            {
                skel.apply_default_bone_info();
            }
        }
    }
}
