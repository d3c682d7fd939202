/*
 * Plays the heart pickup as a timed scene event. start_proc finds the heart actor and turns off
 * its collision. update_proc advances a fixed-step timer that first drives the avatar swap and
 * effects, then ends the event one second after the swap time. IsHintMessageTiming reads the same
 * timer.
 */
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.ModelEffect;

namespace ActionGame
{
    /// <summary>
    /// Heart pickup event: after m_timeStar seconds, the heart vanishes and the player switches to
    /// the Red avatar.
    /// </summary>
    public class SceneEventGetHeart : SceneEvent
    {
        Actor m_actorHeart;
        float m_time;
        float m_timeStar;

        public bool IsHintMessageTiming
        {
            get
            {
                // Because update_proc adds a fixed 1/60 per call, this turns true after about 30
                // updates.
                if (IsActive && m_time > 0.5f) { return true; }
                return false;
            }
        }

        public SceneEventGetHeart(Scene scene)
            : base(scene)
        {
        }


        override public void start_proc()
        {
            // If several heart actors exist, the last one found is used.
            foreach (Actor actor in Scene.Actors)
            {
                ActionControlRedHeart control = actor.ActionControl as ActionControlRedHeart;
                if (control != null)
                {
                    m_actorHeart = control.Actor;
                    m_actorHeart.IsCollide = false;
                }
            }
            m_time = 0f;
        }
        override public void update_proc(float elapsed)
        {
            // elapsed is overwritten with 1/60, so the timer counts update calls rather than real
            // time.
            elapsed = 1.0f / 60f;
            m_time += elapsed;
            // Hiding the heart below makes this branch run only once per event.
            if (m_actorHeart.Visibility && m_time > m_timeStar)
            {
                GameSound.PlayCue(SoundTrack.GetAvatar);
                Actor player = Scene.PlayerActor;
                if (player.AvatarControl != null)
                {
                    // PrevAvatarID is saved only when switching from another avatar, so a repeat
                    // pickup cannot overwrite it with Red.
                    if (player.AvatarID != (int)EPlayerAvatarID.Red)
                    {
                        player.PrevAvatarID = player.AvatarID;
                        player.ModifyAvatarID = (int)EPlayerAvatarID.Red;
                    }
                    m_actorHeart.Visibility = false;
                    ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakHeart);
                    if (node != null)
                    {
                        // Two burst particles, 2 units below and 2 units above the heart.
                        node.AddParticle(m_actorHeart.Position - Vector3.Up * 2.0f, Vector3.Zero);
                        node.AddParticle(m_actorHeart.Position + Vector3.Up * 2.0f, Vector3.Zero);
                    }
                }
                // The heart is hidden even when the player has no AvatarControl.
                m_actorHeart.Visibility = false;
            }
            // The event ends 60 fixed steps (one second) after m_timeStar.
            if (m_time > m_timeStar + 1.0f)
            {
                end();
            }
        }


        override protected void end_proc()
        {
        }

    }
}
