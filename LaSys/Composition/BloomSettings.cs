namespace LaSys.Composition
{
    public class BloomSettings
    {
    }
}
