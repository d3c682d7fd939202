namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
    }
}
