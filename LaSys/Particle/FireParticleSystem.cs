/*
 * Sets the particle settings for rising flames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Particle
{
    /// <summary>
    /// Flames rising (the XNA particle sample's settings).
    /// </summary>
    public class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            // The high cap of 2400 allows a dense fire built from many emissions.
            settings.MaxParticles = 2400;
            settings.Duration = TimeSpan.FromSeconds(2);
            // DurationRandomness 1 makes each particle live 1 to 2 seconds.
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;
            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;
            // Upward gravity of 15 lifts the flames.
            settings.Gravity = new Vector3(0, 15, 0);
            // Alpha of only 10 to 40 out of 255 keeps each particle faint, and additive blending
            // builds them up where they overlap.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 40;
            settings.DestinationBlend = Blend.One;
        }
    }
}
