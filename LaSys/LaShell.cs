namespace LaSys
{
    public class LaShell
    {
    }
}
