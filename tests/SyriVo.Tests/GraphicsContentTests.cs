using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LaSys;
using LaSys.Composition;
using LaSys.ModelEffect;
using LaSys.Particle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SyriVo.Tests
{
    public class GraphicsContentTests
    {
        [Fact]
        public void LoaderServesTheArchivesBytes()
        {
            string root = Path.Combine(Path.GetTempPath(), "arc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            float[] replay = { 1.0f, -2.5f, 3.25f };
            byte[] bytes = new byte[replay.Length * sizeof(float)];
            Buffer.BlockCopy(replay, 0, bytes, 0, bytes.Length);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(root, "arc.arc"))))
            {
                writer.Write(1);
                writer.Write("stage/easy/map0001_replay");
                writer.Write(writer.BaseStream.Position + sizeof(long) + sizeof(int));
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }

            ArcContentLoader loader = new ArcContentLoader(new GameServiceContainer()) { RootDirectory = root };
            loader.OpenPackedFile("arc.arc");

            Assert.Equal(replay, loader.Load<float[]>("stage/easy/map0001_replay"));
            Assert.Empty(loader.Load<float[]>("stage/easy/map0002_replay"));
            Assert.Equal(new[] { "stage/easy/map0001_replay" }, loader.FindFiles("stage"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void LoaderMakesAPlaceholderOfTheAskedTypeForAnAbsentAsset()
        {
            GameHost.Run(() =>
            {
                GameHost.frames_until(() => LaGraphic.graphics_device != null);
                ContentManager content = LaGraphic.ContentManager;

                Texture2D picture = content.Load<Texture2D>("no/such/picture");
                Color[] pixels = new Color[picture.Width * picture.Height];
                picture.GetData(pixels);
                Assert.All(pixels, pixel => Assert.Equal(Color.White, pixel));
                Assert.IsType<BasicEffect>(content.Load<Effect>("Shader/no_such_shader"));
                Assert.True(content.Load<SpriteFont>("no_such_font").MeasureString("AB").X > 0);
                Assert.Empty(content.Load<Model>("no/such/model").Meshes);
            });
        }

        [Fact]
        public void BloomPresetChosenByIndexReachesTheBloom()
        {
            GameHost.Run(() =>
            {
                GameHost.frames_until(() => Application.Bloom != null);
                MethodInfo choose = typeof(Operation).GetMethod("valRadio_EventModifyParam", BindingFlags.NonPublic | BindingFlags.Static);
                int chosen = Application.m_bloomEffectType.Value;

                Application.m_bloomEffectType.Value = 4;
                choose.Invoke(null, new object[] { null, EventArgs.Empty });
                Assert.Same(BloomSettings.PresetSettings[4], Application.Bloom.Settings);
                Assert.Equal(BloomSettings.PresetSettings[4].BaseIntensity, Application.m_bloomBaseIntensity.Value);

                Application.m_bloomEffectType.Value = chosen;
                choose.Invoke(null, new object[] { null, EventArgs.Empty });
            });
        }

        [Fact]
        public void ParticlesAgeAndDieAfterTheirLife()
        {
            ParticleSystem smoke = new ExplosionSmokeParticleSystem(null);
            smoke.Initialize();
            for (int i = 0; i < 3; i++)
            {
                smoke.AddParticle(Vector3.Zero, Vector3.UnitX);
            }
            smoke.Update(3.9f);
            Assert.Equal(3, alive(smoke, "m_particles"));
            smoke.Update(0.2f);
            Assert.Equal(0, alive(smoke, "m_particles"));

            ModelEffectNode pieces = new ModelEffectBreakBlock(null);
            pieces.Initialize();
            pieces.AddParticle(Vector3.Zero, Vector3.Zero);
            pieces.Update(0.9f);
            Assert.Equal(8, alive(pieces, "m_pieces"));
            pieces.Update(0.2f);
            Assert.Equal(0, alive(pieces, "m_pieces"));
        }

        private static int alive(object system, string listName)
        {
            FieldInfo list = system.GetType().BaseType.GetField(listName, BindingFlags.NonPublic | BindingFlags.Instance);
            return ((ICollection)list.GetValue(system)).Count;
        }
    }
}
