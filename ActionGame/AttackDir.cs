/*
 * Numbers attack directions from zero, with several aliases sharing a value.
 */
namespace ActionGame {
    public enum AttackDir {
        ff,
        forward = ff,
        Default = ff,
        NOMAL = ff,
        SELF_MAX = ff,
        fr,
        rr,
        br,
        bb,
        back = bb,
        bl,
        ll,
        fl,
        up,
        BottomTop = up,
        down,
        /// <summary>
        /// all, All and Mirror share value 10.
        /// </summary>
        all,
        All = all,
        Mirror = all
    }
}
