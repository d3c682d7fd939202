using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The sky around the scene: a cube map placed by Matrix, tinted by Color at Alpha. Its art and
    /// shader are absent, so draw_cubemap draws nothing; the values are kept as set.
    /// </summary>
    public class CubeMap
    {
        public Matrix Matrix = Matrix.Identity;
        public BoolObj VisibilityObj = new BoolObj(true);
        public Vector3Obj m_color = new Vector3Obj(Vector3.One);
        public FloatObj m_alpha = new FloatObj(1.0f);

        public Vector3 Color
        {
            get { return m_color.Value; }
            set { m_color.Value = value; }
        }

        public float Alpha
        {
            get { return m_alpha.Value; }
            set { m_alpha.Value = value; }
        }

        public void Load(ContentManager content, string name)
        {
            content.Load<TextureCube>(name);
        }

        public void draw_cubemap(Camera camera)
        {
        }
    }
}
