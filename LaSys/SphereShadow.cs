using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The round shadow under a falling object. Shadows pass the picture through unchanged, so it
    /// draws nothing.
    /// </summary>
    public class SphereShadow
    {
        public void set_tex_and_uv(Texture2D texture, Vector2 uvMin, Vector2 uvMax)
        {
        }
    }
}
