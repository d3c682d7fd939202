/*
 * For a visible heart pickup, each frame checks every VS-mode player with HP above zero against
 * two points above that player, 3 and 8 units up, each with a 3-unit radius. The first player to
 * touch the heart gains 2 HP, the pickup sound plays, the heart hides and two break particles
 * spawn. The loop then stops, so only that player collects this heart. Plane hits do nothing, and
 * every missile gets false.
 */
using Microsoft.Xna.Framework;
using LaSys.ModelEffect;
using LaSys;
using LaSys.Particle;

namespace ActionGame
{
    public class ActionControlHeart : ActionControl
    {
        public override void init_after()
        {
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            if(Actor.Visibility)
            {
                // Second probe point, 8 units above the player's position.
                Vector3 UP_8 = Vector3.Up * 8.0f;

                foreach (Actor playerActor in Actor.Scene.VSModeActors)
                {
                    if (playerActor.HP > 0)
                    {
                        Vector3 v = playerActor.Position + Vector3.Up * 3.0f - Actor.Position;
                        // Example: player at the origin and heart at (0,9,0). The first probe at
                        // (0,3,0) is 6 away, but the probe at (0,8,0) is 1 away, which is under 3,
                        // so the heart is collected.
                        if (v.Length() < 3.0f || (playerActor.Position + UP_8 - Actor.Position).Length() < 3.0f)
                        {
                            // ライフ増加
                            playerActor.HP += 2;
                            // サウンド
                            GameSound.PlayCue(SoundTrack.GetAvatar);
                            // アクター
                            Actor.Visibility = false;
                            // パーティクル			
                            ModelEffectNode eff;
                            // The effect lookup may return null, and then no particles are spawned
                            // but the heart is still collected.
                            eff = (ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakHeart));
                            if (eff != null)
                            {
                                eff.AddParticle(Actor.Position - Vector3.Up * 2.0f, Vector3.Zero);
                                eff.AddParticle(Actor.Position + Vector3.Up * 2.0f, Vector3.Zero);
                            }

                            // Leaving the loop stops a second player from taking the same heart in
                            // the same frame.
                            break;
                        }
                    }
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
        }

        public override bool hit_missile(Missile m)
        {
            return false;
        }
    }
}
