namespace LaSys
{
    public class ColorObj
    {
    }
}
