// Stand-in for XNA's Microsoft.Xna.Framework.Net, which MonoGame lacks: no network session is ever
// made or found, so the game always plays locally.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSession
    {
        private NetworkSession()
        {
        }

        public bool IsHost { get; }
    }

    public class PacketReader
    {
    }

    public class PacketWriter
    {
    }
}
