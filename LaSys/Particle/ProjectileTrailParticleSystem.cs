/*
 * Holds the settings for the thin smoke behind a projectile: up to 1000 particles on the smoke
 * texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaSys.Particle
{
    /// <summary>
    /// The smoke trail behind a projectile (the XNA particle sample's settings).
    /// </summary>
    public class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 1000;
            settings.Duration = TimeSpan.FromSeconds(3);
            // Ageing speed gains up to 150% more at random, so a particle lives between 1.2 and 3
            // seconds.
            settings.DurationRandomness = 1.5f;
            // New particles keep a tenth of the emitter's velocity, so the trail lingers behind
            // the shell instead of flying with it.
            settings.EmitterVelocitySensitivity = 0.1f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);
            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;
            settings.MinStartSize = 1;
            settings.MaxStartSize = 3;
            // Particles grow from 1 to 3 at the start to 4 to 11 at the end.
            settings.MinEndSize = 4;
            settings.MaxEndSize = 11;
        }
    }
}
