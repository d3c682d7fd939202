namespace LaSys
{
    public class SkeletonData
    {
    }
}
