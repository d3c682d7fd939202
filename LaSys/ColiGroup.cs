namespace LaSys
{
    public class ColiGroup
    {
    }
}
