namespace LaSys
{
    public class LaObj
    {
    }
}
