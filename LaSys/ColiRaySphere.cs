namespace LaSys
{
    public class ColiRaySphere
    {
    }
}
