/*
 * Sets the particle settings for the smoke an explosion leaves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaSys.Particle
{
    /// <summary>
    /// The smoke an explosion leaves (the XNA particle sample's settings).
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            // No more than 200 are alive at once; AddParticle drops the rest.
            settings.MaxParticles = 200;
            settings.Duration = TimeSpan.FromSeconds(4);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;
            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 50;
            // Gravity pulls down by 20, so smoke thrown upward slows and sinks.
            settings.Gravity = new Vector3(0, -20, 0);
            settings.EndVelocity = 0;
            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;
            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 100;
            // Sizes grow from 10 to between 100 and 200 over the life; no destination blend is set
            // here, so the settings' own default applies.
            settings.MaxEndSize = 200;
        }
    }
}
