using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public abstract class GameScreen
    {
        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) { }
        public virtual void HandleInput(InputState input) { }
        public virtual void Draw(GameTime gameTime) { }
        public virtual void ExitScreen() { }
    }
}
