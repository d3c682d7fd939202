namespace LaSys
{
    public class ColiEdge
    {
    }
}
