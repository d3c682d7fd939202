namespace LaSys
{
    public class FloatObj
    {
    }
}
