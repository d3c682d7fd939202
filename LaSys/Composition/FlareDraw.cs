namespace LaSys.Composition
{
    public class FlareDraw
    {
    }
}
