namespace LaSys
{
    public class BaseMotion
    {
    }
}
