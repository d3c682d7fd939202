/*
 * Plays out collecting a dokuro item. start_proc finds the actor driven by ActionControlDokuro,
 * turns its collision off and zeroes the timer. update_proc advances the timer by a fixed 1/60 s
 * per call. Once the timer passes m_timeStar while the item is visible, it plays the pickup sound,
 * marks HaveDokuro[StageDokuro] on the active actor if that actor has an avatar control, spawns
 * two break particles above it, and hides the item. The event ends once the timer passes
 * m_timeStar plus 1 s.
 */
using LaSys;
using Microsoft.Xna.Framework;
using LaSys.Particle;
using LaSys.ModelEffect;

namespace ActionGame
{
    public class SceneEventGetDokuro : SceneEvent
    {
        /// <summary>
        /// ゲットゆっくり
        /// </summary>
        Actor m_actorDokuro;
        /// <summary>
        /// Seconds counted since start_proc, in fixed 1/60 steps.
        /// </summary>
        float m_time;
        /// <summary>
        /// Nothing in this class assigns it, so it stays at its default of 0.
        /// </summary>
        float m_timeStar;
        /// <summary>
        /// Index into the active actor's HaveDokuro, and must be in range when collection happens.
        /// </summary>
        public int StageDokuro = 0;
        public SceneEventGetDokuro(Scene scene) : base(scene)
        {
        }

        /// <summary>
        /// ヒントメッセージの表示直前かどうか
        /// </summary>
        public bool IsHintMessageTiming
        {
            // True from about the 31st update after start, because 30 steps of 1/60 make 0.5,
            // which is not above 0.5.
            get
            {
                if (IsActive && m_time > 0.5f)
                {
                    return true;
                }
                return false;
            }
        }

        public override void start_proc()
        {
            // If several actors match, the last one wins. update_proc reads the found actor, so
            // the scene must contain one.
            foreach (Actor actor in Scene.Actors)
            {
                ActionControlDokuro control = actor.ActionControl as ActionControlDokuro;
                if (control != null)
                {
                    m_actorDokuro = control.Actor;
                    m_actorDokuro.IsCollide = false;
                }
            }

            m_time = 0.0f;
        }

        public override void update_proc(float elapsed)
        {
            // The passed elapsed time is replaced with a fixed 1/60 s step, so timing counts
            // updates, not real time.
            elapsed = 1.0f / 60.0f;

            m_time += elapsed;

            // With m_timeStar at 0, the first update (m_time = 1/60) already collects the item.
            // Hiding it afterwards keeps this from running again.
            if (m_actorDokuro.Visibility && m_time > m_timeStar)
            {
                GameSound.PlayCue(SoundTrack.GetAvatar);

                // 取得
                Actor scoreActor = Scene.ActiveActor;
                if (scoreActor.AvatarControl != null)
                {
                    // 骸開放！
                    scoreActor.HaveDokuro[this.StageDokuro] = true;
                    ModelEffectNode eff;
                    eff = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakDokuro);
                    if (eff != null)
                    {
                        // The loop runs once.
                        for (int i = 0; i < 1; ++i)
                        {
                            eff.AddParticle(scoreActor.Position + Vector3.Up * 10.0f, Vector3.Zero);
                            eff.AddParticle(scoreActor.Position + Vector3.Up * 5.0f, Vector3.Zero);
                        }
                    }
                }

                m_actorDokuro.Visibility = false;
            }
            // Ends about 1 s after start, roughly 61 updates.
            if(m_time > m_timeStar + 1.0f)
            {
                end();
            }
        }

        protected override void end_proc()
        {
        }
    }

}
