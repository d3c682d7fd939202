namespace LaSys
{
    public class IntObj
    {
    }
}
