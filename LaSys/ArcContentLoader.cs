namespace LaSys
{
    public class ArcContentLoader
    {
    }
}
