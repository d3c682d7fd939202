using System;
using System.Linq;
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ActionGame
{
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	//骨を取ったり、カギを取った場合のシーンイベント
	//骨を取ったら、カギを表示して、
	//カギが見つかった！
	//じゃー扉が開いた。
	public class SceneEventGetSkull : SceneEvent
	{
		/// <summary>骨アクター</summary>
		private Actor m_actorSkull;
		/// <summary>カギアクター</summary>
		private Actor m_actorKey;
		/// <summary>前位置</summary>
		private Vector3 m_keyPrevPos;
		/// <summary>前向き</summary>
		private Vector3 m_keyPrevRot;
		/// <summary>前拡大率</summary>
		private Vector3 m_keyPrevScl;
		/// <summary>扉アクター</summary>
		private Actor m_actorTobira;
		/// <summary>カギが扉にすすんでいく時間</summary>
		private float m_timeKeyToTobira = 1.0f;

		/// <summary>現在時刻</summary>
		private float m_time;
		/// <summary>カギの存在フラグ</summary>
		private bool m_isKeyExist;
		/// <summary>ブロック破壊フラグ</summary>
		private bool m_isBreakBlock;
		/// <summary>被写体フラグ</summary>
		private int skullPatern;
		/// <summary>被写体フラグ</summary>
		public bool IsFocusKey;		// カギアクター
		/// <summary>被写体フラグ</summary>
		public bool IsFocusTobira;	// トビラ

		public SceneEventGetSkull(Scene scene) : base(scene)
		{
		}

		/// <summary>
		/// 開始時の処理
		/// </summary>
		public override void start_proc()
		{
			//最初はパターンゼロ
			skullPatern = 0;

			//ブロックまだ壊してないので、まだ壊してない
			m_isBreakBlock = false;
			
			IsFocusKey = false;
			IsFocusTobira = false;

			ActionGameCamera camera = this.Scene.GameCamera;
			if (camera != null)
			{
				Vector3 prePosKey = Vector3.Zero;
				camera.change_target(1, 0, 1, 0, 1, 0, 1, 0);

				// Stays at 0 when the key was already visible, and then skullPatern 1 is used.
				m_timeKeyToTobira = 0.0f;
				foreach (Actor actor in Scene.Actors)
				{
					ActionControlKey actorac = actor.ActionControl as ActionControlKey;
					if (actorac != null)
					{
						//カギが存在したか保管
						m_isKeyExist = actorac.Actor.Visibility;

						camera.Target = actorac.Actor;
						m_actorKey = actorac.Actor;
						// The key starts from its initial placement matrix, not its current
						// position.
						MatrixUtil.get_transform(actorac.InitMatrix, out m_keyPrevScl, out m_keyPrevRot, out m_keyPrevPos);
						prePosKey = actorac.InitMatrix.Translation;
						// The key is forced visible for the cutscene, but its earlier visibility
						// is kept in m_isKeyExist.
						actor.Visibility = true;
					}
					else
					{
						ActionControlTobira actorac2 = actor.ActionControl as ActionControlTobira;
						if (actorac2 != null)
						{
							m_actorTobira = actorac2.Actor;
						}
						else
						{
							ActionControlSkull actorac3 = actor.ActionControl as ActionControlSkull;
							if (actorac3 != null)
							{
								m_actorSkull = actorac3.Actor;
							}
							else
							{
								// The bone, key and gate keep moving while everything else is
								// frozen.
								actor.TimeSpeed = 0;
							}
						}
					}
				}

				m_time = 0;

				//カギがあるか
				if (m_isKeyExist == false)
				{
					if (m_actorTobira != null)
					{
						// Travel time is one second per 30 units from the key's start to the gate,
						// with a minimum of 1 second.
						m_timeKeyToTobira = Math.Max(1, (prePosKey - m_actorTobira.Position).Length() / 30);
					}
				}
				else
				{
					//カギがあったら
					skullPatern = 1;
				}

			}

			this.Scene.EffectSpeed = 0.0f;
			LaSys.VS2DCamera camera2 = this.Scene.VS2DCamera;
			if (camera2 != null)
			{
				// Narrows the near plane during the event, and end_proc sets it back to 0.1.
				camera2.NearRatio = 0.01f;
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void update_proc(float elapsed)
		{
			// Runs on a fixed 1/60 s step, as SceneEventGetKey does.
			elapsed = LaSys.LaDef.FRAME_SEC_60;
			m_time += elapsed;

			// The pot hiding the key breaks once, with no drops; its key then shows.
			if (!m_isBreakBlock)
			{
				m_isBreakBlock = true;
				foreach (Actor actor in Scene.Actors)
				{
					if (actor.Visibility && actor.AvatarID == (int)EPlayerAvatarID.Key1 && actor.ActionControl is ActionControlPot)
					{
						actor.ActionControl.dead_flag(true);
					}
				}
			}

			// The key flies from its spawn pose to the gate (pattern 1 takes no time), turning
			// twice and shrinking to half, as in SceneEventGetKey.
			IsFocusKey = m_time <= m_timeKeyToTobira;
			IsFocusTobira = !IsFocusKey && m_time <= m_timeKeyToTobira + 1;
			if (IsFocusKey)
			{
				float ratio = m_time / m_timeKeyToTobira;
				Vector3 p = m_actorTobira.Center + Vector3.Up * 5;
				p.Z = m_keyPrevPos.Z;
				m_actorKey.Position = m_keyPrevPos + Vector3.Backward * Math.Min(5, (float)Math.Sin(ratio * Math.PI) * 10) + (p - m_keyPrevPos) * ratio;
				m_actorKey.Rot = m_keyPrevRot + Vector3.UnitZ * ratio * 720;
				m_actorKey.Scale = m_keyPrevScl - Vector3.One * ratio * 0.5f;
			}
			else
			{
				ActionControlTobira actionTobira = m_actorTobira.ActionControl as ActionControlTobira;
				if (!actionTobira.isAttack())
				{
					actionTobira.m_isAttack = true;
					actionTobira.m_attackTime = 0;
					this.Scene.CameraSpeed = 0;
					GameSound.PlayCue(SoundTrack.OpenGate);
				}
				m_actorKey.Visibility = false;
			}

			// One second after the key arrives the camera goes back to the active actor (over at
			// most 2 seconds, as pattern 1 has no flight time), and the event ends half a second
			// later.
			ActionGameCamera camera = this.Scene.GameCamera;
			if (!IsFocusKey && !IsFocusTobira && camera != null && camera.Target != Scene.ActiveActor)
			{
				float time = 2 / Math.Max(1, m_timeKeyToTobira);
				camera.change_target(time, 0, time, 0, time, 0, time, 0);
				this.Scene.CameraSpeed = 1;
				camera.Target = Scene.ActiveActor;
			}
			if (m_time > m_timeKeyToTobira + 1.5f)
			{
				end();
			}
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		protected override void end_proc()
		{
			Scene.SceneSpeed = 1.0f;
			Scene.EffectSpeed = 1.0f;
			foreach (Actor actor in Scene.Actors)
			{
				actor.TimeSpeed = 1.0f;
			}
			
			LaSys.VS2DCamera camera2 = this.Scene.VS2DCamera;
			if (camera2 != null)
			{
				camera2.NearRatio = 0.1f;
			}
		}
	}
}
