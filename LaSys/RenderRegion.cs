using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// An off-screen picture a screen draws into and reads back. Like the resolved texture of
    /// XNA, the picture read back stays readable while the next one is drawn: the region keeps
    /// two targets and draws into the one not last finished.
    /// </summary>
    public class RenderRegion
    {
        public bool Valid;
        public Camera Camera;

        RenderTarget2D[] m_targets = new RenderTarget2D[2];
        int m_current;

        public RenderTarget2D s_regionMap
        {
            get { return m_targets[m_current]; }
        }

        public Texture2D Texture
        {
            get { return m_targets[m_current]; }
        }

        public void init(int width, int height, bool mipMap)
        {
            for (int i = 0; i < m_targets.Length; i++)
            {
                m_targets[i] = new RenderTarget2D(LaGraphic.graphics_device, width, height, mipMap, SurfaceFormat.Color, DepthFormat.Depth24);
            }
        }

        /// <summary>
        /// A region never given a size gets the back buffer's.
        /// </summary>
        public void start_draw_region(Camera camera, Color clearColor)
        {
            if (m_targets[0] == null)
            {
                Rectangle size = LaGraphic.graphics_device.PresentationParameters.Bounds;
                init(size.Width, size.Height, false);
            }
            Camera = camera;
            m_current ^= 1;
            LaGraphic.graphics_device.SetRenderTarget(m_targets[m_current]);
            LaGraphic.graphics_device.Clear(clearColor);
        }

        public void end_draw_region()
        {
            LaGraphic.graphics_device.SetRenderTarget(null);
        }
    }
}
