using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The graphics state the whole program shares: device, sprite batch, content managers,
    /// lights and the render settings the editor windows tune.
    /// </summary>
    public static class LaGraphic
    {
        public const float Deg2Rad = MathHelper.Pi / 180.0f;

        public enum MORPH_INTERP_TYPE
        {
            MORPH_INTERP_LINE_SYMMETRY = 2,
        }

        /// <summary>
        /// Names of the attach effect's parameters. The compiled attach shader is absent, so they
        /// name the matching parameters of the BasicEffect standing in for it.
        /// </summary>
        public struct SAttachParamID
        {
            public string CubeTex;
            public string m_eyePos;
        }

        public class Light
        {
            public Vector3Obj m_color = new Vector3Obj(Vector3.One);
            public Vector3Obj m_dir = new Vector3Obj(Vector3.Down);

            public Vector3 Color { get { return m_color.Value; } set { m_color.Value = value; } }
            public Vector3 Dir { get { return m_dir.Value; } set { m_dir.Value = value; } }
        }

        public static GraphicsDeviceManager graphics_device_manager;
        public static ContentManager ContentManager;
        public static Effect attach_effect;
        public static SAttachParamID attach_param_id;
        public static Light[] Lights = { new Light(), new Light() };
        public static Color ClearColor = Color.Black;
        public static Vector3Obj m_GlobalAmbience = new Vector3Obj(new Vector3(0.3f));
        public static FloatObj m_ShadowFactor = new FloatObj(1.0f);
        public static FloatObj m_BumpFactor = new FloatObj(1.0f);
        public static Random random = new Random();
        public static RenderRegion SnapShotRenderRegion = new RenderRegion();
        public static Rectangle ScreenRect;

        static ContentManager s_contentManagerBGCubemap;
        static SpriteBatch s_spriteBatch;
        static Texture2D s_white;

        public static void init_graphic(Game game)
        {
            graphics_device_manager = new GraphicsDeviceManager(game);
        }

        /// <summary>
        /// Needs the device, so it runs from Initialize.
        /// </summary>
        public static void init_effect(ContentManager content)
        {
            attach_effect = new BasicEffect(graphics_device);
            attach_param_id.CubeTex = "Texture";
            attach_param_id.m_eyePos = "EyePosition";
            modify_screen_size();
        }

        public static GraphicsDevice graphics_device
        {
            get { return graphics_device_manager.GraphicsDevice; }
        }

        public static SpriteBatch SpriteBatch
        {
            get { return s_spriteBatch ?? (s_spriteBatch = new SpriteBatch(graphics_device)); }
        }

        /// <summary>
        /// The cube map art of Content/BGCubemap is absent like the archive's, so the manager set
        /// here is replaced by a loader of the same folder that answers with placeholders.
        /// </summary>
        public static ContentManager ContentManagerBGCubemap
        {
            get { return s_contentManagerBGCubemap; }
            set { s_contentManagerBGCubemap = new ArcContentLoader(value.ServiceProvider) { RootDirectory = value.RootDirectory }; }
        }

        public static Random Random
        {
            get { return random; }
            set { random = value; }
        }

        public static bool IsWide
        {
            get { return ScreenRect.Width * 3 > ScreenRect.Height * 4; }
        }

        public static void modify_screen_size()
        {
            ScreenRect = graphics_device.PresentationParameters.Bounds;
        }

        /// <summary>
        /// A one-pixel outline, drawn inside the caller's SpriteBatch Begin/End.
        /// </summary>
        public static void DrawRect(int x, int y, int width, int height)
        {
            if (s_white == null)
            {
                s_white = new Texture2D(graphics_device, 1, 1);
                s_white.SetData(new[] { Color.White });
            }
            SpriteBatch.Draw(s_white, new Rectangle(x, y, width, 1), Color.White);
            SpriteBatch.Draw(s_white, new Rectangle(x, y + height - 1, width, 1), Color.White);
            SpriteBatch.Draw(s_white, new Rectangle(x, y, 1, height), Color.White);
            SpriteBatch.Draw(s_white, new Rectangle(x + width - 1, y, 1, height), Color.White);
        }
    }
}
