using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Particle
{
    /// <summary>
    /// How a particle system's particles start, move, grow, fade and blend, as in the XNA
    /// particle sample.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Up to this fraction more, at random, is added to a particle's ageing speed.
        /// </summary>
        public float DurationRandomness;
        /// <summary>
        /// How much of the emitter's velocity a new particle takes.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;
        public Vector3 Gravity = Vector3.Zero;
        /// <summary>
        /// The particle's speed at the end of its life, as a fraction of its start speed.
        /// </summary>
        public float EndVelocity = 1;
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;
        public float MinRotateSpeed;
        public float MaxRotateSpeed;
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
