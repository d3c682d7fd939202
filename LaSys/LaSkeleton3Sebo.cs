namespace LaSys
{
    public class LaSkeleton3Sebo
    {
    }
}
