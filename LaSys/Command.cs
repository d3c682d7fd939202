namespace LaSys
{
    public class Command
    {
    }
}
