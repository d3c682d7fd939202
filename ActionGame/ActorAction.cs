namespace ActionGame
{
    public static class ActorAction
    {
        /// <summary>
        /// Frame event IDs under the names Scene reads them by.
        /// </summary>
        public enum Frame
        {
            ATTACK = FrameEventID.ATTACK,
            INVINCIBLE = FrameEventID.MUTEKI,
            KI_ATTACK = FrameEventID.MUTEKI_HIT,
            ENABLE_GROUND = FrameEventID.GROUND_FRAME,
        }
    }
}
