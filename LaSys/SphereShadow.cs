namespace LaSys
{
    public class SphereShadow
    {
    }
}
