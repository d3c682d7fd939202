namespace ActionGame
{
    using LaSys;

    /// <summary>
    /// Count is 7 and holds the number of modes only while it stays last.
    /// </summary>
    public enum StageMode
    {
        tutorial,
        easy,
        normal,
        hard,
        extra,
        vs,
        gallery,
        Count
    }
}
