namespace ActionGame {
    /// <summary>
    /// The eight horizontal directions run clockwise from ff at 0 to fl at 7; up, down and all
    /// follow.
    /// </summary>
    public enum AttackDir {
        ff,
        fr,
        rr,
        br,
        bb,
        bl,
        ll,
        fl,
        up,
        down,
        all
    }
}
