namespace LaSys
{
    /// <summary>
    /// The point of a sprite its position names, and that it scales and turns about.
    /// </summary>
    public enum EScalePoint
    {
        LeftTop,
        CENTER,
    }
}
