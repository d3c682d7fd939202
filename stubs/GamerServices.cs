namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent
    {
    }
}
