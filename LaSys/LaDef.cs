namespace LaSys
{
    public static class LaDef
    {
        /// <summary>
        /// Seconds in one frame at 60 frames a second.
        /// </summary>
        public const float FRAME_SEC_60 = 1.0f / 60.0f;
    }
}
