/*
 * Simulates one shell thrown from the origin. Update moves it and feeds the trail system at a
 * fixed rate. Once its life is over, it fills the two explosion systems and returns false so the
 * caller can drop it. The three particle systems come from the caller, and this class only calls
 * AddParticle on them.
 */
using System;
using Microsoft.Xna.Framework;

namespace LaSys.Particle
{
    /// <summary>
    /// A shell thrown up from the origin at a random slant (as in the XNA particle sample): it
    /// falls under gravity leaving a smoke trail, and explodes at the end of its life.
    /// </summary>
    public class Projectile
    {
        const float TrailParticlesPerSecond = 200;
        const int ExplosionParticleNum = 30;
        const int ExplosionSmokeParticleNum = 50;
        const float Lifespan = 1.5f;
        const float SidewaysVelocityRange = 60;
        const float VerticalVelocityRange = 40;
        const float Gravity = 15;

        ParticleSystem m_explosionParticles;
        ParticleSystem m_explosionSmokeParticles;
        ParticleSystem m_trailParticles;
        Vector3 m_position;
        Vector3 m_velocity;
        float m_age;
        float m_trailTime;

        public Projectile(ParticleSystem explosionParticles, ParticleSystem explosionSmokeParticles, ParticleSystem projectileTrailParticles)
        {
            m_explosionParticles = explosionParticles;
            m_explosionSmokeParticles = explosionSmokeParticles;
            m_trailParticles = projectileTrailParticles;
            Random random = LaGraphic.random;
            // X and Z fall in -30 to 30 and Y in 20 to 60, so every shell starts upward.
            m_velocity.X = (float)(random.NextDouble() - 0.5) * SidewaysVelocityRange;
            m_velocity.Y = (float)(random.NextDouble() + 0.5) * VerticalVelocityRange;
            m_velocity.Z = (float)(random.NextDouble() - 0.5) * SidewaysVelocityRange;
        }

        /// <summary>
        /// False once it has exploded.
        /// </summary>
        public bool Update(float elapsed)
        {
            // Position moves with the velocity from before this step's gravity, which is an
            // explicit Euler step.
            m_position += m_velocity * elapsed;
            m_velocity.Y -= Gravity * elapsed;
            m_age += elapsed;

            // One trail particle is added per 0.005 seconds and the remainder carries over. At
            // elapsed 1/60 s three are added and about 0.00167 s is kept for the next call.
            for (m_trailTime += elapsed; m_trailTime >= 1 / TrailParticlesPerSecond; m_trailTime -= 1 / TrailParticlesPerSecond)
            {
                m_trailParticles.AddParticle(m_position, m_velocity);
            }

            if (m_age <= Lifespan)
            {
                return true;
            }
            // This is reached only once age passes 1.5 seconds. Both bursts start at the final
            // position with the shell's current velocity.
            for (int i = 0; i < ExplosionParticleNum; i++)
            {
                m_explosionParticles.AddParticle(m_position, m_velocity);
            }
            for (int i = 0; i < ExplosionSmokeParticleNum; i++)
            {
                m_explosionSmokeParticles.AddParticle(m_position, m_velocity);
            }
            return false;
        }
    }
}
