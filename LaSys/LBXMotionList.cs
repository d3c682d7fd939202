namespace LaSys
{
    public class LBXMotionList
    {
    }
}
