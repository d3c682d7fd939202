/*
 * Runs the game's particle systems. init_particle creates six systems in a list ordered like
 * ParticleID, loads each with the starting camera, and hands the Kirakira system to a
 * ParticleEditor. Each update advances the live projectiles, updates every system, and copies the
 * active camera's view and projection into them; draw_particle draws them in list order. The
 * private spawners add particles into these same systems.
 */
using LaSys;
using LaSys.Particle;
using static LaSys.WindowSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using ActionGame.Editor;

namespace ActionGame
{
   public class ParticlePlayer
   {

      private List<ParticleSystem> m_listParticle = new List<ParticleSystem>();
      public enum ParticleID
      {
         Explosion = 0,
         ExplosionSmoke,
         ProjectileTrail,
         SmokePlume,
         Fire,
         Kirakira,
      };
      /// <summary>
      /// The index is the ParticleID value, valid only after init_particle has filled the list.
      /// </summary>
      public ParticleSystem get_perticle_sys(ParticleID id) { return m_listParticle[(int)id]; }

      ParticleSystem explosionParticles;
      ParticleSystem explosionSmokeParticles;
      ParticleSystem projectileTrailParticles;
      ParticleSystem smokePlumeParticles;
      ParticleSystem fireParticles;
      ParticleSystem kirakiraParticles;
      List<Projectile> projectiles = new List<Projectile>();
      TimeSpan timeToNextProjectile = TimeSpan.Zero;

      private ParticleEditor m_particleEditor;

      public void init_particle(ContentManager Content, Camera cam, Scene scene)
      {
         explosionParticles = new ExplosionParticleSystem(Content);
         explosionSmokeParticles = new ExplosionSmokeParticleSystem(Content);
         projectileTrailParticles = new ProjectileTrailParticleSystem(Content);
         smokePlumeParticles = new SmokePlumeParticleSystem(Content);
         fireParticles = new FireParticleSystem(Content);
         kirakiraParticles = new KirakiraParticleSystem(Content);

         // This add order must match ParticleID, since get_perticle_sys indexes the list by the
         // enum value.
         m_listParticle.Add(explosionParticles);
         m_listParticle.Add(explosionSmokeParticles);
         m_listParticle.Add(projectileTrailParticles);
         m_listParticle.Add(smokePlumeParticles);
         m_listParticle.Add(fireParticles);
         m_listParticle.Add(kirakiraParticles);

         for(int i = 0; i < m_listParticle.Count; ++i) {
            m_listParticle[i].Initialize();
            m_listParticle[i].LoadParticleEffect();
            m_listParticle[i].LoadContent();
            m_listParticle[i].SetCamera(cam.m_view, cam.m_proj);
         }

         m_particleEditor = new ParticleEditor(scene);
         m_particleEditor.init(kirakiraParticles);
      }

      public void update_particle(float elapsed, Scene scene)
      {
         UpdateProjectiles(elapsed);
          
         int i;
         for (i = 0; i < m_listParticle.Count; ++i) {
            m_listParticle[i].Update(elapsed);
         }

         var view = scene.ActiveCamera.m_view;
         var proj = scene.ActiveCamera.m_proj;

         foreach (var ps in m_listParticle) {
            ps.SetCamera(view, proj);
         }
      }

      public void draw_particle(GameTime gameTime)
      {
         for(int i = 0; i < m_listParticle.Count; ++i) {
            m_listParticle[i].Draw(gameTime);
         }
      }

      private void UpdateExplosions(GameTime gameTime)
      {
         // Adding one second to the leftover time instead of resetting it keeps a steady
         // one-per-second cadence: at -0.1 s, the next timer becomes 0.9 s.
         timeToNextProjectile -= gameTime.ElapsedGameTime;

         if (timeToNextProjectile <= TimeSpan.Zero) {
            // Add a new projectile once per second
            projectiles.Add(new Projectile(explosionParticles,
                                           explosionSmokeParticles,
                                           projectileTrailParticles));

            timeToNextProjectile += TimeSpan.FromSeconds(1 );
         }
      }

      private void UpdateProjectiles(float elapsed)
      {
         for (int i = 0; i < projectiles.Count; ++i) {
            // Update returning false ends the projectile; the i-- makes the loop revisit slot i,
            // where the next projectile has shifted down.
            if (!projectiles[i].Update(elapsed)) {
               // Remove projectiles at the end of their life
               projectiles.RemoveAt(i--);
            }
         }
      }

      private void UpdateSmokePlume()
      {
         smokePlumeParticles.AddParticle(Vector3.Zero, Vector3.Zero);
      }

      private void UpdateFire()
      {
         // Spawn a bunch of new particles
         for (int i = 0; i < 20; i++) {
            // Each call adds 20 fire particles and one smoke particle, all at random points on the
            // circle from RandomPointOnCircle.
            fireParticles.AddParticle(RandomPointOnCircle(), Vector3.Zero);
         }
         smokePlumeParticles.AddParticle(RandomPointOnCircle(), Vector3.Zero);
      }

      /// <summary>
      /// Picks a uniform angle in [0, 2π) and returns the point on a radius-30 circle in the XY
      /// plane centred 40 above the origin; an angle of π/2 gives (0, 70, 0).
      /// </summary>
      private Vector3 RandomPointOnCircle()
      {
         const float radius = 30; const float height = 40;
         double angle = LaGraphic.random.NextDouble() * Math.PI * 2;
         float x = (float)Math.Cos(angle);
         float y = (float)Math.Sin(angle);
         return new Vector3(x * radius, y * radius + height, 0);
      }
   }
}
