namespace LaSys
{
    public class LaGraphic
    {
    }
}
