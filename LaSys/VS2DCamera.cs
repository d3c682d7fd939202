namespace LaSys
{
    public class VS2DCamera
    {
    }
}
