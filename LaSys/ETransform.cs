namespace LaSys
{
    public class ETransform
    {
    }
}
