namespace LaSys
{
    public class LaRenderObj
    {
    }
}
