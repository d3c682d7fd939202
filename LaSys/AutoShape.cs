namespace LaSys
{
    public class AutoShape
    {
    }
}
