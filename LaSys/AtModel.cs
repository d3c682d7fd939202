namespace LaSys
{
    public class AtModel
    {
    }
}
