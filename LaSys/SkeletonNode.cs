namespace LaSys
{
    public class SkeletonNode
    {
    }
}
