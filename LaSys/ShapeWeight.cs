namespace LaSys
{
    public class ShapeWeight
    {
    }
}
