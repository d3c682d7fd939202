namespace LaSys
{
    public class PoseMotion
    {
    }
}
