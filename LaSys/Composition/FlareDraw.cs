using Microsoft.Xna.Framework;

namespace LaSys.Composition
{
    /// <summary>
    /// The flare drawn at a point of the screen, like the glint of a weapon. Its art and shader are
    /// absent, so it draws nothing.
    /// </summary>
    public class FlareDraw
    {
        public void LoadContent()
        {
        }

        public void init_sprite()
        {
        }

        public void Draw(float elapsed, Vector2 pos, float power)
        {
        }
    }
}
