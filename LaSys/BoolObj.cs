namespace LaSys
{
    public class BoolObj
    {
    }
}
