using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// Textures by name, from LaGraphic's content, and the environment cube maps.
    /// </summary>
    public static class TextureList
    {
        static List<TextureCube> s_texCubeList;

        /// <summary>
        /// The environment cube maps' art is absent, so one blank cube map stands for them.
        /// </summary>
        public static List<TextureCube> TexCubeList
        {
            get { return s_texCubeList ?? (s_texCubeList = new List<TextureCube> { new TextureCube(LaGraphic.graphics_device, 1, false, SurfaceFormat.Color) }); }
        }

        /// <summary>
        /// Null for no name.
        /// </summary>
        public static Texture get(string name)
        {
            return string.IsNullOrEmpty(name) ? null : LaGraphic.ContentManager.Load<Texture2D>(name);
        }
    }
}
