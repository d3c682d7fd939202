namespace ActionGame
{
    /// <summary>
    /// Frame event IDs checked by the person controls: HIT while being hit, and the invincible
    /// frames that missiles do not damage.
    /// </summary>
    public enum FlagCommand
    {
        GUARD_START_CANCEL_ENABLE = FrameEventID.MUTEKI,
        HIT = FrameEventID.YARARE,
    }
}
