namespace LaSys
{
    public class ViewCamera
    {
    }
}
