namespace LaSys
{
    public class CubeMap
    {
    }
}
