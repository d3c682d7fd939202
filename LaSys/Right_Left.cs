namespace LaSys
{
    /// <summary>
    /// Right or left, used as an index into two-entry arrays.
    /// </summary>
    public enum Right_Left
    {
        Right,
        Left,
    }
}
