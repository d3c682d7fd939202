namespace LaSys
{
    public class TimeClip
    {
    }
}
