using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Random vectors and conversions between world space and the screen, where the screen is
    /// -1 to 1 on both axes with Y up.
    /// </summary>
    public static class Vector3Util
    {
        /// <summary>
        /// Each component uniform in [-1, 1).
        /// </summary>
        public static Vector3 rand()
        {
            return new Vector3(next(), next(), next());
        }

        private static float next()
        {
            return (float)LaGraphic.random.NextDouble() * 2.0f - 1.0f;
        }

        /// <summary>
        /// Projects pos to the screen (Z keeps the depth) and tells whether it is in front of the
        /// camera and within width and height of the centre.
        /// </summary>
        public static bool conv3Dto2Dvis(ref Vector3 pos, Camera cam, float width = 1.0f, float height = 1.0f)
        {
            Vector4 p = Vector4.Transform(new Vector4(pos, 1.0f), cam.m_view * cam.m_proj);
            pos = new Vector3(p.X, p.Y, p.Z) / p.W;
            return p.W > 0.0f && System.Math.Abs(pos.X) <= width && System.Math.Abs(pos.Y) <= height;
        }

        /// <summary>
        /// As conv3Dto2Dvis, and multiplies scale by the screen size of one world unit at pos.
        /// </summary>
        public static bool conv3Dto2DvisAndScale(ref Vector3 pos, Camera cam, float width, float height, ref float scale)
        {
            float w = Vector4.Transform(new Vector4(pos, 1.0f), cam.m_view * cam.m_proj).W;
            scale *= cam.m_proj.M22 / w;
            return conv3Dto2Dvis(ref pos, cam, width, height);
        }

        /// <summary>
        /// The inverse of conv3Dto2Dvis: a screen point with its depth back to world space.
        /// </summary>
        public static void conv2Dto3Dvis(ref Vector3 pos, Camera cam)
        {
            Vector4 p = Vector4.Transform(new Vector4(pos, 1.0f), Matrix.Invert(cam.m_view * cam.m_proj));
            pos = new Vector3(p.X, p.Y, p.Z) / p.W;
        }
    }
}
