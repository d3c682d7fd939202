namespace LaSys
{
    public class BlendMotion
    {
    }
}
