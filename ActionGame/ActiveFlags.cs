namespace ActionGame
{
    /// <summary>
    /// Frame event IDs, as ints for ActionNode.check. A ROOT_MOTION range freezes the velocity so
    /// the actor moves by its motion only.
    /// </summary>
    public static class ActiveFlags
    {
        public const int ROOT_MOTION = (int)FrameEventID.FREEZE_VELOCITY;
        public const int YARARE_MOVE = (int)FrameEventID.YARARE;
        public const int CROUCH = (int)FrameEventID.CROUCH;
    }
}
