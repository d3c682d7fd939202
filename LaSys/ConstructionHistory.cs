namespace LaSys
{
    public class ConstructionHistory
    {
    }
}
