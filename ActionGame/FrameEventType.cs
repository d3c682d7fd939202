namespace ActionGame
{
    public static class FrameEventType
    {
        /// <summary>
        /// The landing frame: Actor.frame_step holds the motion back until the actor lands.
        /// </summary>
        public const int ADVANCE_FRAME = (int)FrameEventID.GROUND_FRAME;
    }
}
