namespace LaSys
{
    public class Skeleton
    {
    }
}
