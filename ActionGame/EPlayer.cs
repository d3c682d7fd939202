namespace ActionGame
{
    /// <summary>
    /// One less than the footstep frame event IDs: SceneEventThroughGate checks FrameL + 1 and
    /// FrameR + 1.
    /// </summary>
    public enum EPlayer
    {
        FrameL = FrameEventID.FOOT_L - 1,
        FrameR = FrameEventID.FOOT_R - 1,
    }
}
