using Microsoft.Xna.Framework;

namespace LaSys.Composition
{
    /// <summary>
    /// The lens flare of the light. Its sprites' art and occlusion shader are absent, so it draws
    /// nothing; the camera and light it is given are kept as set.
    /// </summary>
    public class LensFlareComponent : DrawableGameComponent
    {
        public static bool IsStrongFlare;

        public Vector3 LightDir;
        public Matrix View;
        public Matrix Projection;
        public float m_fov;

        public LensFlareComponent(Game game) : base(game)
        {
        }

        public void init_sprite()
        {
        }
    }
}
