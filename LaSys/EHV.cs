namespace LaSys
{
    /// <summary>
    /// Horizontal or vertical direction of a collision test.
    /// </summary>
    public enum EHV
    {
        HORIZONTAL,
        VERTICAL,
    }
}
