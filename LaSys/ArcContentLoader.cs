using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The program's content manager: it serves assets out of the packed archive, and a blank
    /// placeholder of the asked type where the archive lacks one (the game's art is not in the
    /// project). Paths are relative to the working directory, like the files the editors save.
    ///
    /// The packed archive (RootDirectory/arc.arc), little-endian as BinaryWriter writes it:
    ///   int32 entry count;
    ///   per entry: string asset name (length-prefixed UTF-8, '/' separated, as Load is given it),
    ///              int64 offset of its bytes from the start of the file, int32 length;
    ///   then the entries' bytes: PNG or JPEG for a Texture2D, WAV for a SoundEffect, float32
    ///   values for a float[].
    ///
    /// Art (textures, cube maps, models, fonts, sounds, effects) is loaded once per name and type.
    /// Any other type is data, read anew on every Load: a float[] from the archive or from the file
    /// RootDirectory/asset; another type from the file RootDirectory/asset or asset.ext through
    /// its public static load(string path); else a new empty one.
    /// </summary>
    public class ArcContentLoader : ContentManager
    {
        struct Entry
        {
            public long m_offset;
            public int m_length;
        }

        static readonly Type[] s_artTypes =
        {
            typeof(Texture2D), typeof(TextureCube), typeof(Model), typeof(InstancedModel),
            typeof(SpriteFont), typeof(SoundEffect), typeof(Effect),
        };

        string m_packedPath;
        Dictionary<string, Entry> m_index = new Dictionary<string, Entry>();
        /// <summary>
        /// Loads come from the title's loading threads as well as the main one.
        /// </summary>
        ConcurrentDictionary<string, object> m_assets = new ConcurrentDictionary<string, object>();

        public ArcContentLoader(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Reads the archive's index; an absent archive leaves it empty.
        /// </summary>
        public void OpenPackedFile(string fileName)
        {
            m_packedPath = Path.Combine(RootDirectory, fileName);
            m_index.Clear();
            if (!File.Exists(m_packedPath))
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(m_packedPath)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    m_index[name] = new Entry { m_offset = reader.ReadInt64(), m_length = reader.ReadInt32() };
                }
            }
        }

        /// <summary>
        /// The archive's assets and the files on disk under folder (a path below RootDirectory),
        /// each as its path below RootDirectory.
        /// </summary>
        public List<string> FindFiles(string folder)
        {
            List<string> files = m_index.Keys.Where(name => name.StartsWith(folder + "/")).ToList();
            string dir = Path.Combine(RootDirectory, folder);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    files.Add(Path.GetRelativePath(RootDirectory, file).Replace('\\', '/'));
                }
            }
            return files;
        }

        public override T Load<T>(string assetName)
        {
            Type type = typeof(T);
            if (!s_artTypes.Contains(type))
            {
                return (T)load_data(type, assetName);
            }
            return (T)m_assets.GetOrAdd(type.Name + ":" + assetName, key => load_art(type, read_packed(assetName), assetName));
        }

        public override void Unload()
        {
            foreach (IDisposable asset in m_assets.Values.OfType<IDisposable>())
            {
                asset.Dispose();
            }
            m_assets.Clear();
            base.Unload();
        }

        byte[] read_packed(string assetName)
        {
            Entry entry;
            if (!m_index.TryGetValue(assetName, out entry))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(m_packedPath))
            {
                byte[] bytes = new byte[entry.m_length];
                stream.Position = entry.m_offset;
                stream.ReadExactly(bytes);
                return bytes;
            }
        }

        object load_data(Type type, string assetName)
        {
            string path = data_file(assetName);
            if (type == typeof(float[]))
            {
                byte[] bytes = read_packed(assetName) ?? (path != null ? File.ReadAllBytes(path) : new byte[0]);
                float[] values = new float[bytes.Length / sizeof(float)];
                Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(float));
                return values;
            }
            MethodInfo load = type.GetMethod("load", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (path != null && load != null)
            {
                return load.Invoke(null, new object[] { path });
            }
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        string data_file(string assetName)
        {
            string path = Path.Combine(RootDirectory, assetName);
            if (File.Exists(path))
            {
                return path;
            }
            string dir = Path.GetDirectoryName(path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        }

        object load_art(Type type, byte[] packed, string assetName)
        {
            GraphicsDevice device = ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            if (packed != null && type == typeof(Texture2D))
            {
                return Texture2D.FromStream(device, new MemoryStream(packed));
            }
            if (packed != null && type == typeof(SoundEffect))
            {
                return SoundEffect.FromStream(new MemoryStream(packed));
            }
            if (type == typeof(Texture2D))
            {
                return white_texture(device, 32, 32);
            }
            if (type == typeof(TextureCube))
            {
                return new TextureCube(device, 1, false, SurfaceFormat.Color);
            }
            if (type == typeof(Model))
            {
                // A mesh without geometry for each name the file RootDirectory/asset lists, one a
                // line (one unnamed mesh where it lists none), and six blank shapes: the program
                // takes every model to have a material, the editors bind meshes by name, and the
                // logo and the gate set shape weights up to the fifth.
                string path = Path.Combine(RootDirectory, assetName);
                MD_ModelExt model = new MD_ModelExt { m_shapeNum = 6 };
                model.Meshes.AddRange((File.Exists(path) ? File.ReadAllLines(path) : new string[0]).Select(name => new MD_MeshExt { Name = name }));
                if (model.Meshes.Count == 0)
                {
                    model.Meshes.Add(new MD_MeshExt());
                }
                return new Model(device, new List<ModelBone> { new ModelBone() }, new List<ModelMesh>()) { Tag = model };
            }
            if (type == typeof(InstancedModel))
            {
                return new InstancedModel();
            }
            if (type == typeof(SpriteFont))
            {
                return blank_font(device);
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect(new byte[4410], 22050, AudioChannels.Mono);
            }
            return new BasicEffect(device);
        }

        static Texture2D white_texture(GraphicsDevice device, int width, int height)
        {
            Texture2D texture = new Texture2D(device, width, height);
            texture.SetData(Enumerable.Repeat(Color.White, width * height).ToArray());
            return texture;
        }

        /// <summary>
        /// Printable ASCII, each character a white block 6x12 in an 8x16 cell; any other
        /// character draws as '?'.
        /// </summary>
        static SpriteFont blank_font(GraphicsDevice device)
        {
            List<Rectangle> glyphs = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<char> characters = new List<char>();
            List<Vector3> kerning = new List<Vector3>();
            for (char c = ' '; c <= '~'; c++)
            {
                characters.Add(c);
                glyphs.Add(c == ' ' ? Rectangle.Empty : new Rectangle(0, 0, 6, 12));
                cropping.Add(new Rectangle(0, 2, 6, 12));
                kerning.Add(new Vector3(1, 6, 1));
            }
            return new SpriteFont(white_texture(device, 6, 12), glyphs, cropping, characters, 16, 0, kerning, '?');
        }
    }
}
