using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// A 2D picture placed on the screen, drawn through a SpriteBatch inside the caller's
    /// Begin/End. A sprite named by a string is the texture of that name.
    /// </summary>
    public class Sprite
    {
        /// <summary>
        /// The tint, given as a Color or as a Vector4; its alpha is see-through, not
        /// premultiplied.
        /// </summary>
        public struct SColor
        {
            public Color Value;

            public static implicit operator SColor(Color c)
            {
                return new SColor { Value = c };
            }

            public static implicit operator SColor(Vector4 v)
            {
                return new SColor { Value = new Color(v) };
            }
        }

        public Vector2 pos;
        public SColor color = Color.White;
        /// <summary>
        /// When not empty, the sprite is stretched over this screen rectangle instead.
        /// </summary>
        public Rectangle dest;
        /// <summary>
        /// Degrees, used by draw_rot.
        /// </summary>
        public float Rot;

        Texture2D m_texture;
        Rectangle m_source;
        Vector2 m_scale = Vector2.One;
        EScalePoint m_scalePoint;

        public Sprite(string name) : this(LaGraphic.ContentManager.Load<Texture2D>(name), EScalePoint.CENTER)
        {
        }

        public Sprite(Texture2D texture, EScalePoint scalePoint = EScalePoint.LeftTop)
        {
            this.texture = texture;
            m_scalePoint = scalePoint;
        }

        public Texture2D texture
        {
            get { return m_texture; }
            set
            {
                m_texture = value;
                m_source = value.Bounds;
            }
        }

        public Texture2D Texture
        {
            get { return m_texture; }
        }

        public Rectangle SourceRest
        {
            get { return m_source; }
        }

        /// <summary>
        /// The width of the part of the texture drawn, from its left edge.
        /// </summary>
        public int width
        {
            get { return m_source.Width; }
            set { m_source.Width = value; }
        }

        public float posx
        {
            get { return pos.X; }
        }

        public float posy
        {
            get { return pos.Y; }
        }

        public void set_pos(float x, float y)
        {
            pos = new Vector2(x, y);
        }

        public void set_scale(float x, float y)
        {
            m_scale = new Vector2(x, y);
        }

        public void set_color(float r, float g, float b, float a)
        {
            color = new Color(r, g, b, a);
        }

        /// <summary>
        /// The unscaled size of the sprite.
        /// </summary>
        public void get_base_rect(ref Rectangle rect)
        {
            rect = new Rectangle(0, 0, m_source.Width, m_source.Height);
        }

        public bool is_on(int x, int y)
        {
            Vector2 size = new Vector2(m_source.Width, m_source.Height) * m_scale;
            Vector2 leftTop = pos - origin() * m_scale;
            return x >= leftTop.X && y >= leftTop.Y && x < leftTop.X + size.X && y < leftTop.Y + size.Y;
        }

        public void draw(ref SpriteBatch batch)
        {
            draw(batch, 0.0f);
        }

        public void draw_rot(ref SpriteBatch batch)
        {
            draw(batch, MathHelper.ToRadians(Rot));
        }

        void draw(SpriteBatch batch, float rot)
        {
            Color tint = Color.FromNonPremultiplied(color.Value.ToVector4());
            if (dest != Rectangle.Empty)
            {
                batch.Draw(m_texture, dest, m_source, tint);
                return;
            }
            batch.Draw(m_texture, pos, m_source, tint, rot, origin(), m_scale, SpriteEffects.None, 0.0f);
        }

        Vector2 origin()
        {
            return m_scalePoint == EScalePoint.CENTER ? new Vector2(m_source.Width, m_source.Height) * 0.5f : Vector2.Zero;
        }
    }
}
