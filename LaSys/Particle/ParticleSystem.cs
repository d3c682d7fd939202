/*
 * Simulates and draws a set of particles on the CPU. Initialize fills the settings through the
 * subclass, LoadParticleEffect then loads the texture and blend from them, and SetCamera gives the
 * matrices Draw projects with, so all three come before drawing. AddParticle stores each
 * particle's starting state once. Update only ages particles and drops the expired ones, and a
 * particle's place is worked out from its age whenever it is drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Particle
{
    /// <summary>
    /// Particles emitted by AddParticle, aged by Update and retired at the end of their life; each
    /// moves as the XNA particle sample's shader moves it. They are drawn as camera-facing
    /// sprites of the settings' texture.
    /// </summary>
    public class ParticleSystem
    {
        struct SParticle
        {
            public Vector3 m_position;
            public Vector3 m_velocity;
            public float m_age;
            public float m_ageScale;
            public Color m_color;
            public float m_rotateSpeed;
            public float m_startSize;
            public float m_endSize;
        }

        public ParticleSettings settings = new ParticleSettings();

        ContentManager m_content;
        List<SParticle> m_particles = new List<SParticle>();
        Texture2D m_texture;
        BlendState m_blend;
        Matrix m_view = Matrix.Identity;
        Matrix m_projection = Matrix.Identity;

        public ParticleSystem(ContentManager content)
        {
            m_content = content;
        }

        public void Initialize()
        {
            InitializeSettings(settings);
        }

        protected virtual void InitializeSettings(ParticleSettings settings)
        {
        }

        /// <summary>
        /// Takes the texture and blending from the settings; again after they are edited.
        /// </summary>
        public void LoadParticleEffect()
        {
            m_texture = m_content.Load<Texture2D>(settings.TextureName);
            m_blend = new BlendState
            {
                ColorSourceBlend = settings.SourceBlend,
                AlphaSourceBlend = settings.SourceBlend,
                ColorDestinationBlend = settings.DestinationBlend,
                AlphaDestinationBlend = settings.DestinationBlend,
            };
        }

        /// <summary>
        /// The sample's vertex buffers are not needed by the sprite drawing.
        /// </summary>
        public void LoadContent()
        {
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            m_view = view;
            m_projection = projection;
        }

        /// <summary>
        /// Emits one particle unless MaxParticles are alive.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (m_particles.Count >= settings.MaxParticles)
            {
                return;
            }
            Random random = LaGraphic.random;
            // The emitter's velocity is scaled first; then a random horizontal speed in a random
            // direction in the XZ plane and a random vertical speed are added.
            velocity *= settings.EmitterVelocitySensitivity;
            float horizontal = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double angle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontal * (float)Math.Cos(angle);
            velocity.Z += horizontal * (float)Math.Sin(angle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            SParticle particle = new SParticle();
            particle.m_position = position;
            particle.m_velocity = velocity;
            // A larger scale ages the particle faster: with DurationRandomness 1 and a Duration of
            // 2 s, the scale lies between 1 and 2 and the life between 2 and 1 seconds.
            particle.m_ageScale = 1 + settings.DurationRandomness * (float)random.NextDouble();
            particle.m_color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)random.NextDouble());
            particle.m_rotateSpeed = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, (float)random.NextDouble());
            particle.m_startSize = MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, (float)random.NextDouble());
            particle.m_endSize = MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, (float)random.NextDouble());
            m_particles.Add(particle);
        }

        public void Update(float elapsed)
        {
            for (int i = 0; i < m_particles.Count; i++)
            {
                SParticle particle = m_particles[i];
                particle.m_age += elapsed;
                // Written back because the list returns a copy of the struct.
                m_particles[i] = particle;
            }
            // Removal follows aging, so a particle that reaches the end of its life on this update
            // is never drawn.
            m_particles.RemoveAll(particle => normalized_age(particle) >= 1);
        }

        public void Draw(GameTime gameTime)
        {
            if (m_particles.Count == 0)
            {
                return;
            }
            Viewport viewport = LaGraphic.graphics_device.Viewport;
            Matrix viewProjection = m_view * m_projection;
            Vector2 origin = new Vector2(m_texture.Width, m_texture.Height) * 0.5f;
            SpriteBatch batch = LaGraphic.SpriteBatch;
            // Depth is neither tested nor written, and deferred sorting draws the particles in
            // list order.
            batch.Begin(SpriteSortMode.Deferred, m_blend, null, DepthStencilState.None, RasterizerState.CullNone);
            foreach (SParticle particle in m_particles)
            {
                float age = normalized_age(particle);
                Vector4 clip = Vector4.Transform(new Vector4(position(particle, age), 1), viewProjection);
                // A point with W at or below zero is at or behind the camera, and it is skipped.
                if (clip.W <= 0)
                {
                    continue;
                }
                // Clip space from -1 to 1 maps to pixels with Y flipped: x of 0 lands at half the
                // viewport width, and y of 1 lands at the top.
                Vector2 screen = new Vector2(clip.X / clip.W + 1, 1 - clip.Y / clip.W) * 0.5f * new Vector2(viewport.Width, viewport.Height);
                // World size times M22 and half the viewport height, divided by W, gives the size
                // in pixels; dividing by the texture width later makes the sprite that many pixels
                // wide.
                float size = MathHelper.Lerp(particle.m_startSize, particle.m_endSize, age) * m_projection.M22 * viewport.Height * 0.5f / clip.W;
                // Fades in quickly and out slowly, the sample's curve, whose top is about 1.
                float alpha = age * (1 - age) * (1 - age) * 6.7f;
                // At a normalised age of 1/3 the alpha reaches 6.7 × 4/27, about 0.99.
                Color color = particle.m_color * alpha;
                // Rotation uses the age in seconds, so the spin rate is the same whatever the life
                // length.
                batch.Draw(m_texture, screen, null, color, particle.m_rotateSpeed * particle.m_age, origin, size / m_texture.Width, SpriteEffects.None, 0);
            }
            batch.End();
        }

        float normalized_age(SParticle particle)
        {
            // This is 0 at birth and 1 at the end: an age of 1 s with scale 1.5 and a Duration of
            // 3 s gives 0.5.
            return particle.m_age * particle.m_ageScale / (float)settings.Duration.TotalSeconds;
        }

        /// <summary>
        /// The speed eases from the start speed to EndVelocity times it over the life, and
        /// gravity pulls as the sample's does.
        /// </summary>
        Vector3 position(SParticle particle, float age)
        {
            // The speed factor runs from 1 to EndVelocity over the life, and this is its integral:
            // with EndVelocity 0, at age 1 the travel is half the Duration, half as far as at
            // constant speed.
            float travel = (age + (settings.EndVelocity - 1) * age * age / 2) * (float)settings.Duration.TotalSeconds;
            // Gravity is multiplied by the age in seconds and by the normalised age: gravity of
            // -20, 1 s and 0.5 give 10 down.
            return particle.m_position + particle.m_velocity * travel + settings.Gravity * particle.m_age * age;
        }
    }
}
