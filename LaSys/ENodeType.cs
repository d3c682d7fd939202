namespace LaSys
{
    /// <summary>
    /// Kind of a skeleton node; a NON_SCALE node does not pass its scale on to its children.
    /// </summary>
    public enum ENodeType
    {
        NODE_TYPE_0,
        NODE_TYPE_1,
        NODE_TYPE_NON_SCALE,
    }
}
