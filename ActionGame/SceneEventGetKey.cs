/*
 * Plays the cutscene after the key is taken: the key flies to the gate while spinning and
 * shrinking, the gate opens, and the camera returns to the active actor. start_proc finds the key
 * and gate, freezes every other actor and sets the flight time. update_proc advances a fixed step
 * per call, and end_proc restores scene, effect and actor speeds.
 */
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
	//カギを取った場合のシーンイベント
	//カギが見つかった！
	//じゃー扉が開いた。
	public class SceneEventGetKey : SceneEvent
	{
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

		public SceneEventGetKey(Scene scene) : base(scene)
		{
		}

		/// <summary>
		/// 開始時の処理
		/// </summary>
		public override void start_proc()
		{
			ActionGameCamera camera = this.Scene.GameCamera;
			if (camera != null)
			{
				camera.change_target(1, 0, 1, 0, 1, 0, 1, 0);
				// Expects a key actor and a gate actor; with several keys the last one found is
				// used. Key and gate are not frozen.
				foreach (Actor actor in Scene.Actors)
				{
					ActionControlKey actorac = actor.ActionControl as ActionControlKey;
					if (actorac != null)
					{
						camera.Target = actorac.Actor;
						m_actorKey = actorac.Actor;
						m_keyPrevPos = m_actorKey.Position;
						m_keyPrevRot = m_actorKey.Rot;
						m_keyPrevScl = m_actorKey.Scale;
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
							actor.TimeSpeed = 0;
						}
					}
				}
				m_time = 0;
				// Flight time is distance over 30 but at least 1 second: 90 units take 3 seconds,
				// 20 take 1.
				m_timeKeyToTobira = Math.Max(1, (m_actorKey.Position - m_actorTobira.Position).Length() / 30);
			}

			this.Scene.EffectSpeed = 0.0f;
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
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void update_proc(float elapsed)
		{
			// Ignores the passed elapsed and uses the fixed LaDef.FRAME_SEC_60 step, so the event
			// advances the same amount per call.
			elapsed = LaSys.LaDef.FRAME_SEC_60;
			m_time += elapsed;
			float ratio = m_time / m_timeKeyToTobira;

			ActionGameCamera camera2 = this.Scene.GameCamera;
			if (camera2 != null)
			{
				ratio = Math.Min(1, ratio);
				Vector3 targetOffset = Vector3.Zero;
				targetOffset.Y = 5;
				targetOffset.Z = 0;

				Vector3 rotPlus = Vector3.Zero;
				// Two full turns about Z and half the scale lost over the flight.
				rotPlus.Z = ratio * 720;

				Vector3 sclPlus = Vector3.One * (-ratio * 0.5f);

				Vector3 p = m_actorTobira.Center;
				p.Z = m_keyPrevPos.Z;

				// はるか先。
				if (ratio > 1)
				{
					targetOffset.Z = 10;
					Vector3 p2 = m_actorTobira.Center + targetOffset;
					p2.Z = 0;
					camera2.TargetPos = p2;
				}
				else
				{
					//カギ上がる
					float keyUpPosY = (float)Math.Sin(ratio * Math.PI) * 10;
					if (keyUpPosY > 5) { keyUpPosY = 5; }
					// Linear path to 5 above the gate centre at the key's own Z, plus an arc along
					// +Z: sin(ratio·π)·10 is capped at 5, flat from about ratio 1/6 to 5/6.
					m_actorKey.Position = m_keyPrevPos + Vector3.Backward * keyUpPosY + (p + targetOffset - m_keyPrevPos) * ratio;
					m_actorKey.Rot = m_keyPrevRot + rotPlus;
					m_actorKey.Scale = m_keyPrevScl + sclPlus;

					Vector3 p2 = m_actorKey.Center;
					p2.Z = 0;
					camera2.TargetPos = p2;
				}
			}
			if (m_time > m_timeKeyToTobira)
			{
				ActionControlTobira actionTobira = m_actorTobira.ActionControl as ActionControlTobira;
				// The isAttack guard makes the gate start opening and the sound play only once.
				if (!actionTobira.isAttack())
				{
					actionTobira.m_isAttack = true;
					actionTobira.m_attackTime = 0;
					this.Scene.CameraSpeed = 0;
					//トビラの扉開く音再生
					GameSound.PlayCue(SoundTrack.OpenGate);
				}

				//カギを見えなくする
				m_actorKey.Visibility = false;
			}

			if (m_time > m_timeKeyToTobira + 1
				&& camera2.Target != Scene.ActiveActor)
			{
				// The camera eases back to the active actor one second after arrival; a 3 second
				// flight gives change_target a time of 0.667.
				float time = 2 / m_timeKeyToTobira;
				camera2.change_target(time, 0, time, 0, time, 0, time, 0);
				Scene.CameraSpeed = 1;
				if (camera2 != null)
				{
					camera2.Target = Scene.ActiveActor;
				}
			}
			if (m_time > m_timeKeyToTobira + 1.5f)
			{
				// Ends 1.5 seconds after the key arrives, half a second after the camera starts
				// back.
				end();
			}
		}
	}
}
