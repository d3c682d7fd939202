namespace LaSys.Composition
{
    public class LensFlareComponent
    {
    }
}
