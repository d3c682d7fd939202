using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// Text with a black border: the string is drawn black at eight offsets of the border width
    /// around the position, then white on top. Inside the caller's Begin/End.
    /// </summary>
    public static class SpriteFontUtil
    {
        public static void DrawStringBorder(SpriteBatch batch, SpriteFont font, string text, Vector2 pos, float scale, float border = 1.0f)
        {
            DrawStringBorder(batch, font, text, pos, new Vector2(scale), border, 255, 0.0f);
        }

        public static void DrawStringBorder(SpriteBatch batch, SpriteFont font, string text, Vector2 pos, Vector2 scale, float border, byte alpha, float rotation)
        {
            Color black = new Color((byte)0, (byte)0, (byte)0, alpha);
            Color white = new Color(alpha, alpha, alpha, alpha);
            for (int y = -1; y <= 1; y++)
            {
                for (int x = -1; x <= 1; x++)
                {
                    if (x != 0 || y != 0)
                    {
                        batch.DrawString(font, text, pos + new Vector2(x, y) * border, black, rotation, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                    }
                }
            }
            batch.DrawString(font, text, pos, white, rotation, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        }
    }
}
