namespace LaSys
{
    public class RenderRegion
    {
    }
}
