namespace LaSys
{
    public class ShellEyeParam
    {
    }
}
