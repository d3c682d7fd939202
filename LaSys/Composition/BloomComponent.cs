using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Composition
{
    /// <summary>
    /// The bloom over the finished scene. Its shader is absent, so the scene passes through
    /// unchanged; the settings are kept as set.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings { get; set; }
        public Texture2D AlphaTexture { get; set; }

        public BloomComponent(Game game) : base(game)
        {
        }

        /// <summary>
        /// Draws the scene, rendered off screen, to the back buffer.
        /// </summary>
        public void Draw(float elapsed, Texture2D scene)
        {
            SpriteBatch batch = LaGraphic.SpriteBatch;
            batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            batch.Draw(scene, LaGraphic.ScreenRect, Color.White);
            batch.End();
        }
    }
}
