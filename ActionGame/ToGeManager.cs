namespace ActionGame
{
    public static class ToGeManager
    {
        /// <summary>
        /// The toge variants, as the toge actor's AvatarID.
        /// </summary>
        public enum ToGeType
        {
            ToGeCW1,
            ToGeCW2,
            ToGeCW3,
            ToGeCW4,
            ToGeCW5,
        }
    }
}
