/*
 * Holds the scene at speed 0, with the camera locked to overview 1, for about a second of fixed
 * 1/60 steps. It then unlocks the camera, restores the speed, and releases every actor's pause and
 * pending shift.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ActionGame
{
   public class SceneEventStageStart : SceneEvent
   {
      public SceneEventStageStart(Scene scene) : base(scene)
      {
      }

      public override void start_proc()
      {
         Scene.SceneSpeed = 0;
         m_time = 0;
      }

      public override void update_proc(float elapsed)
      {
         var camera = Scene.GameCamera;
         camera.IsOverViewLock = true;
         camera.OverView = 1;

         // The passed elapsed value is ignored, so the wait lasts 60 or 61 updates whatever the
         // frame time.
         elapsed = 1.0f / 60;
         m_time += elapsed;

         if (m_time > 1) {
            end();
         }
      }

      protected override void end_proc()
      {
         var camera = Scene.GameCamera;
         camera.IsOverViewLock = false;
         Scene.SceneSpeed = 1;
         foreach (var actor in Scene.Actors) {
            actor.Pause = false;
            actor.DecideShift = null;
         }
      }

      private float m_time;
   }
}
