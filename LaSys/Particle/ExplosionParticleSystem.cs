/*
 * Sets the particle settings for an explosion's fiery burst.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Particle
{
    /// <summary>
    /// The fiery burst of an explosion (the XNA particle sample's settings).
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";
            settings.MaxParticles = 100;
            settings.Duration = TimeSpan.FromSeconds(2);
            // With Duration 2 and DurationRandomness 1, each particle's age scale is 1 to 2, so it
            // lives 1 to 2 seconds.
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;
            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;
            // EndVelocity 0 eases every particle to a stop by the end of its life.
            settings.EndVelocity = 0;
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 100;
            settings.MaxEndSize = 200;
            // Adding the source onto what is behind it makes overlapping particles brighter.
            settings.DestinationBlend = Blend.One;
        }
    }
}
