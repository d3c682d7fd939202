/*
 * Holds the settings for a long-lived smoke column: up to 600 particles on the smoke texture, each
 * lasting ten seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaSys.Particle
{
    /// <summary>
    /// A rising plume of smoke bent by the wind (the XNA particle sample's settings).
    /// </summary>
    public class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 600;
            settings.Duration = TimeSpan.FromSeconds(10);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;
            settings.MinVerticalVelocity = 10;
            settings.MaxVerticalVelocity = 20;
            // Gravity pulls along -X harder than down, which bends the rising column sideways like
            // wind.
            settings.Gravity = new Vector3(-20, -5, 0);
            // Particles slow to three quarters of their start speed by the end of life.
            settings.EndVelocity = 0.75f;
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            // Sizes swell from 5 to 10 at birth to 50 to 200 at death.
            settings.MinEndSize = 50;
            settings.MaxEndSize = 200;
        }
    }
}
