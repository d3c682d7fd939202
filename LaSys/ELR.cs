namespace LaSys
{
    /// <summary>
    /// Left or right, used as an index into two-entry arrays.
    /// </summary>
    public enum ELR
    {
        L,
        R,
    }
}
