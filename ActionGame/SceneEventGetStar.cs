/*
 * Runs a timed star-pickup sequence. start_proc finds the star actor in the scene, turns off its
 * collision, records its transform and resets the clock. update_proc then advances the clock by a
 * fixed 1/60 per call. Once the clock passes m_timeStar while the star is still visible, it grants
 * the StageAvatar entry to the player, refreshes the player's skeleton, spawns particles and hides
 * the star. One second after that pickup time it ends the event.
 */
using Microsoft.Xna.Framework;

using LaSys.UtilLib;
using LaSys.ModelEffect;

namespace ActionGame
{
	public class SceneEventGetStar : SceneEvent
	{
		//==============================================================

		private Actor m_actorStar;

		private Vector3 m_keyPrevPos;
		private Vector3 m_keyPrevRot;
		private Vector3 m_keyPrevScl;

		/// <summary>時間の進行情報</summary>
		private float m_time;

		//==============================================================

		private float m_timeStar;

		/// <summary>
		/// Slot in the player's HaveAvatar array, and the avatar id handed to the player, when the
		/// star is collected.
		/// </summary>
		public int StageAvatar = 0;

		public bool IsHintMessageTiming
		{
			get
			{
				// With fixed 1/60 steps this becomes true after roughly 30 updates.
				if(IsActive && m_time > 0.5f)
				{
					return true;
				}

				return false;
			}
		}

		public SceneEventGetStar( Scene scene ) : base( scene ) { }

		//--------------------------------------------------------------

		public override void start_proc()
		{
			// Every actor is checked, so if several carry an ActionControlStar the last one found
			// becomes m_actorStar; update_proc reads m_actorStar, so a star actor must be found
			// here first.
			foreach (Actor actor in Scene.Actors)
			{
				ActionControlStar action = actor.ActionControl as ActionControlStar;
				if(action != null)
				{
					m_actorStar = action.Actor;
					m_actorStar.IsCollide = false;
					m_keyPrevPos = m_actorStar.Position;
					m_keyPrevRot = m_actorStar.Rot;
					m_keyPrevScl = m_actorStar.Scale;
				}
			}
			m_time = 0.0f;
		}

		//--------------------------------------------------------------

		public override void update_proc( float elapsed )
		{
			// The passed-in frame time is replaced, so the sequence advances one fixed step per
			// call whatever the real frame time.
			elapsed = 1.0f / 60;

			m_time += elapsed;
			// Setting Visibility to false at the end of this block stops the reward from being
			// granted again on later updates.
			if(m_actorStar.Visibility &&  m_time > m_timeStar)
			{
				GameSound.PlayCue(SoundTrack.GetAvatar);

				//継承アバターを追加する
				Actor player = Scene.PlayerActor;
				if(player.AvatarControl != null)
				{
					player.HaveAvatar[StageAvatar] = true;
					int avatarID = StageAvatar;
					// For the Red avatar the new avatar is stored as the previous id instead of the
					// pending change.
					if(player.AvatarID == (int)EPlayerAvatarID.Red) {
						player.PrevAvatarID = avatarID;
					} else {
						player.ModifyAvatarID = avatarID;
					}
					// Zero elapsed time refreshes the bones without advancing time-driven values;
					// for a SkeletonAvatar this means the eye-target blend does not move during
					// this call.
					player.Skeleton.calc_skeleton(0);

					ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
					if (effect != null) {
						for( int i = 0; i < 1; i++) {
							effect.AddParticle(player.Position + Vector3.Up * 10, Vector3.Zero);
							effect.AddParticle(player.Position + Vector3.Up * 5, Vector3.Zero);
						}
					}
				}
				m_actorStar.Visibility = false;
			}
            
			// Ends the event one second, that is 60 fixed steps, after the pickup time.
			if(m_time > (m_timeStar + 1))
			{
				end();
			}
		}

		//--------------------------------------------------------------

		protected override void end_proc()
		{

		}
	}
}
