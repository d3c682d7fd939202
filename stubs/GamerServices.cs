// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, Guide, marketplace),
// which MonoGame lacks: the game runs as the unpaid trial, no gamer is signed in, and a message box
// completes at once with no button chosen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        Warning,
    }

    public static class Guide
    {
        /// <summary>
        /// The unpaid trial. The program never sets it; only a test's own call makes it false.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            TaskCompletionSource<int?> box = new TaskCompletionSource<int?>(state);
            box.SetResult(null);
            if (callback != null)
            {
                callback(box.Task);
            }
            return box.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }

    public static class Gamer
    {
        public static SignedInGamer[] SignedInGamers { get; } = new SignedInGamer[0];
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex { get; }
        public bool IsSignedInToLive { get; }
    }
}
