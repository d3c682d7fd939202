/*
 * A scene event that freezes the scene when it starts. After more than 30 updates it resumes the
 * scene and runs the player's RedDead outcome: the assigned enemy and nearby non-boss actors are
 * flagged dead, and the player's avatar reverts and shifts into the RedDead action. Then the event
 * ends.
 */
using Microsoft.Xna.Framework;
using LaSys;
using Microsoft.Xna.Framework.Graphics;
using LaSys.ModelEffect;

namespace ActionGame
{
   public class SceneEventRedDead : SceneEvent
   {
      public SceneEventRedDead(Scene scene) : base(scene)
      {
      }

      public Actor EnemyActor
      {
         get { return m_enemyActor; }
         set { m_enemyActor = value; }
      }

      public override void start_proc()
      {
         // Both speeds drop to 0, so the scene holds still until update_proc restores them.
         m_time = 0;
         Scene.SceneSpeed = 0;
         Scene.EffectSpeed = 0;

         GameSound.PlayCue(SoundTrack.GetAvatar);
         m_count = 0;
      }

      public override void update_proc(float elapsed)
      {
         m_time += elapsed;
         m_count++;

         if (Scene.SceneSpeed < 1) {
            // m_count counts calls, not time, so the pause lasts 31 updates at any frame rate;
            // because SceneSpeed becomes 1 here, the guard above keeps this block from running
            // twice. EnemyActor must be set by then.
            if (m_count > 30) {
               Scene.SceneSpeed = 1;
               Scene.EffectSpeed = 1;

               if (EnemyActor.ActionControl != null) {
                  var boss = EnemyActor.ActionControl as ActionControlBoss;
                  if (boss == null) {
                     EnemyActor.ActionControl.dead_flag();
                  }
               }

               var playerActor = Scene.PlayerActor;
               playerActor.ModifyAvatarID = playerActor.PrevAvatarID;

               var avatarHeart = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakHeart);
               if (avatarHeart != null) {
                  avatarHeart.AddParticle(playerActor.Position + Vector3.Up * 3, Vector3.Zero); 
                  avatarHeart.AddParticle(playerActor.Position + Vector3.Up * 7, Vector3.Zero); 
               }

               playerActor.shift(playerActor.get_action("RedDead"));
               playerActor.IsGround = false;
               playerActor.VelocityX = 0;
               playerActor.Scene.DeadCount += 1;

               //自分に近いやつ以下を死亡させる
               foreach (var actor in Scene.Actors) {
                  if(actor == playerActor) {continue;}
                  if (!actor.Visibility) { continue; }
                  if (actor.CurrentPosZ != 2) { continue; } // 2はオブジェクトＺ座標

                  // Distance is measured from a point 5 above the player, so an actor standing at
                  // the player's position is 5 away and one 12 above is 7 away; both are flagged
                  // dead unless they are bosses.
                  var lenActor2Me = ((playerActor.Position + Vector3.Up * 5) - actor.Position).Length();
                  if (lenActor2Me < 10) {
                     if (actor.ActionControl != null) {
                        var actorBoss = actor.ActionControl as ActionControlBoss;
                        if (actorBoss == null) {
                           actor.ActionControl.dead_flag();
                        }
                     }
                  }

               }

               end();
            }
         }
      }

      protected override void end_proc()
      {
      }

      private float m_time;
      private int m_count;

      public Actor m_enemyActor;
   }
}
