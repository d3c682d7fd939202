/*
 * Plays out collecting a one-up item. start_proc finds the actor driven by ActionControlOneUp,
 * turns its collision off and zeroes the timer. update_proc advances the timer by a fixed 1/60 s
 * per call. Once the timer passes m_timeStar while the item is visible, it plays the pickup sound.
 * If the active actor has an avatar control, it also spawns two break particles, plays the one-up
 * sound and adds one to Scene.NumBecky. It then hides the item, which stops ActionControlOneUp
 * from restarting this event. The event ends about 0.2 s in.
 */
using LaSys;
using Microsoft.Xna.Framework;
using LaSys.Particle;
using LaSys.ModelEffect;

namespace ActionGame
{
    public class SceneEventGetOneUp : SceneEvent
    {
        /// <summary>
        /// スクロールアップ
        /// </summary>
        Actor m_actorOneUp;
        /// <summary>
        /// Seconds counted since start_proc, in fixed 1/60 steps.
        /// </summary>
        float m_time;
        /// <summary>
        /// Never assigned here, so it stays 0.
        /// </summary>
        float m_timeStar;
        public SceneEventGetOneUp(Scene scene) : base(scene)
        {
        }

        public override void start_proc()
        {
            foreach (Actor actor in Scene.Actors)
            {
                // The last matching actor is kept, and update_proc needs one to exist.
                ActionControlOneUp control = actor.ActionControl as ActionControlOneUp;
                if (control != null)
                {
                    m_actorOneUp = control.Actor;
                    m_actorOneUp.IsCollide = false;
                }
            }

            m_time = 0.0f;
        }

        public override void update_proc(float elapsed)
        {
            // A fixed step replaces the passed elapsed time.
            elapsed = 1.0f / 60.0f;

            m_time += elapsed;

            // With m_timeStar at 0, collection happens on the first update.
            if (m_actorOneUp.Visibility && m_time > m_timeStar)
            {
                GameSound.PlayCue(SoundTrack.GetAvatar);

                // 取得
                Actor actorOneUp = Scene.ActiveActor;
                if (actorOneUp.AvatarControl != null)
                {
                    ModelEffectNode eff;
                    eff = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakOneUp);
                    if (eff != null)
                    {
                        // The loop runs once.
                        for (int i = 0; i < 1; ++i)
                        {
                            eff.AddParticle(actorOneUp.Position + Vector3.Up * 10.0f, Vector3.Zero);
                            eff.AddParticle(actorOneUp.Position + Vector3.Up * 5.0f, Vector3.Zero);
                        }
                    }

                    GameSound.PlayCue(SoundTrack.ONE_UP);
                    // The extra life is granted only when the active actor has an avatar control.
                    Scene.NumBecky++;
                }

                m_actorOneUp.Visibility = false;
            }
            // With m_timeStar at 0, this ends after about a dozen updates.
            if (m_time > m_timeStar + 0.2f)
            {
                end();
            }
        }

        protected override void end_proc()
        {
        }
    }

}
