namespace LaSys
{
    public class LaTransformObj
    {
    }
}
