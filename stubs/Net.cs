namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSession
    {
    }
}
namespace Microsoft.Xna.Framework.Net
{
    public class PacketReader
    {
    }

    public class PacketWriter
    {
    }
}
