using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public abstract class MenuScreen : GameScreen
    {
        protected virtual void OnCancel(PlayerIndex playerIndex) { }
    }
}
