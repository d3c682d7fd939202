namespace LaSys
{
    public class ShellCluster
    {
    }
}
