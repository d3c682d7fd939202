using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// The shadow map's switches. Shadows pass the picture through unchanged, so no light camera
    /// is made.
    /// </summary>
    public static class ShadowMap
    {
        public static bool IsEnable;
        /// <summary>
        /// Shadows follow the active camera rather than the far one.
        /// </summary>
        public static bool IsNormalCamera;

        public static bool is_enable()
        {
            return IsEnable;
        }

        public static void update_camera(BoundingBox box, Camera camera)
        {
        }
    }
}
