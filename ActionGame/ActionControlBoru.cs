/*
 * Drives a rolling ball enemy through three states kept in m_action: 0 waits after appear, 1 rolls
 * in m_dir under gravity, bouncing off walls and breaking blocks, and 2 falls and fades after
 * dead() runs. appear launches it and update_action advances it each frame. hit_plane, osiai and
 * update_collide decide its death against Feito actors, other rolling balls or too many wall
 * bounces. The wall bounce count m_boundCoundH is read across balls to pick the winner of a clash,
 * and AttackSpeed scales its timing by stage mode.
 */
using LaSys;
using Microsoft.Xna.Framework;

namespace ActionGame
{
	public class ActionControlBoru : ActionControl
	{
		/// <summary>
		/// Horizontal roll direction, +1 or -1; set from the launch velocity in appear and flipped
		/// by wall hits in hit_plane.
		/// </summary>
		private int m_dir = -1;
		/// <summary>
		/// Seconds spent in state 0, scaled by AttackSpeed.
		/// </summary>
		private float m_time = 0;
		private bool m_isAttack;

		/// <summary>フレームスピード</summary>
		private float[] s_afAttackSpeed = { 0.5f, 0.5f, 0.75f, 1f, 1f, 1f, 1, };
		/// <summary>フレームスピード</summary>
		public float AttackSpeed { get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; } }
		/// <summary>
		/// State index: 0 waiting, 1 rolling, 2 dying; other balls read it in update_collide and
		/// osiai.
		/// </summary>
		private int m_action;

		public int m_removeCount = 0;
		/// <summary>
		/// Wall bounces counted in state 1; the ball with more wins a clash, and past 5 on layer 2
		/// it dies.
		/// </summary>
		private int m_boundCoundH = 0;

		/// <summary>
		/// 初期化後実行処理
		/// </summary>
		public override void init_after()
		{
			// Parks the actor hidden, uncontrolled and without collision until appear brings it
			// in.
			Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Attack);
			Actor.IsActionControl = false;
			Actor.Visibility = false;
			Actor.IsCollide = false;
			m_time = 0;

			Actor.AttachContext.Alpha = 1f;
			Actor.BBoxSize = 2.5f;
			Actor.Skeleton.RootScale = Vector3.One * 0.6f;
		}

		/// <summary>
		/// 敵の登場処理
		/// </summary>
		/// 
		/// 壁から出現する敵
		/// 
		/// <param name="pos"></param>
		/// <param name="vel"></param>
		public override void appear(Vector3 pos, Vector3 vel)
		{
			Actor.Position = pos;
			Actor.Velocity = vel;

			// A zero X velocity counts as leftward, giving -1.
			if (vel.X > 0)
				m_dir = 1;
			else
				m_dir = -1;

			Actor.IsActionControl = true;
			Actor.Visibility = true;
			Actor.IsCollide = true;
			// Layer 2 is the one checked by the bounce limit in hit_plane and by yarare; dead
			// moves the ball to layer 1.
			Actor.CurrentPosZ = 2;
			m_time = 0;
			m_action = 0;
			m_boundCoundH = 0;
			// Resets every per-launch counter so a reused actor starts fresh.
			m_removeCount = 0;
			Actor.AttachContext.Alpha = 1f;
			Actor.Skeleton.calc_char_scaling_matrix();
			Actor.Collision.start(Actor.Position, Actor.Matrix);
			Actor.Pause = false;
		}


		/// <summary>
		/// 行動
		/// </summary>
		public override void update_action(float prevFrame, float curFrame, float elapsed)
		{
			switch (m_action)
			{
				case 0:
					// 壁から出てくる間は壁を抜けて進み、1秒で打ち出す
					m_time += elapsed * AttackSpeed;
					// With AttackSpeed 0.5 the launch comes after 2 seconds, with 1 after 1
					// second.
					if (m_time > 1.0f)
					{
						m_action = 1;
						m_isAttack = true;
						// Shifts only when the attack action is not already active, so its
						// animation is not restarted.
						if (ActiveAction != get_action(EActionID.Attack))
						{
							Actor.shift(get_action(EActionID.Attack));
						}
					}
					break;
				case 1:
					// 打ち出し中：m_dir へ転がり、重力で跳ねる
					Actor.VelocityX = m_dir * 20.0f * AttackSpeed;
					// Gravity of 70 units per second squared, with fall speed capped at 50.
					Actor.VelocityY = System.Math.Max(-50, Actor.Velocity.Y - elapsed * 70);
					update_collide();
					// ステージの下へ落ちたら消す
					if (Actor.Position.Y < Actor.Scene.StageMap.Offset.Y - 15)
					{
						dead_flag(true);
					}
					break;
				case 2:
					// 死亡状態：落ちながら消える
					m_isAttack = false;
					Actor.VelocityY = System.Math.Max(-50, Actor.Velocity.Y - elapsed * 70);
					m_removeCount++;
					// Alpha drops by 1/30 per update call and reaches 0 on the 30th; a ball
					// outside the camera frustum hides at once.
					Actor.AttachContext.Alpha = 1f - (float)m_removeCount / 30;
					if (m_removeCount > 30 || !Actor.Scene.ActiveCamera.BoundingFrustum.Intersects(Actor.BBox))
					{
						Actor.IsActionControl = false;
						Actor.Visibility = false;
						Actor.IsCollide = false;
					}
					break;
			}
		}

		/// <summary>
		/// 他のOBJとの衝突処理
		/// </summary>
		public void update_collide()
		{
			// Only actors that are visible, controlled and on the same layer as this ball are
			// tested.
			foreach (Actor actor in (Actor.Scene).Actors)
			{
				if (actor.Visibility && actor != this.Actor
					&& actor.ActionControl != null
					&& this.Actor.CurrentPosZ == actor.CurrentPosZ)
				{
					{
						ActionControlFeito feito = actor.ActionControl as ActionControlFeito;
						if (feito != null)
						{
							var diff = actor.Position - this.Actor.Position;
							var len = diff.Length();
							// Touching a Feito within 2.5 units kills this ball.
							if (len < 2.5f)
							{
								dead_flag(true);
							}
						}
						else
						{
							ActionControlBoru boru = actor.ActionControl as ActionControlBoru;
							if (boru != null)
							{
								if (boru.m_action == 1)
								{
									var diff = actor.Position - this.Actor.Position;
									var len = diff.Length();
									// 2.5 plus 1.1 gives a 3.6 unit reach between rolling balls;
									// on equal bounce counts this ball loses.
									if (len < 2.5f + 1.1f)
									{
										// 打ち出し中同士の場合強い方が勝つ
										if (m_boundCoundH > boru.m_boundCoundH)
										{
											boru.dead_flag(true);
										}
										else
										{
											this.dead_flag(true);
										}
									}

								}
							}


						}
					}


				}

			}


		}

		/// <summary>
		/// 平面と衝突
		/// </summary>
		/// <param name="plane">当たった平面</param>
		/// <param name="hitPos"></param>
		/// <param name="coliRay">球ー線の衝突判定情報</param>
		/// <param name="elapsed"></param>
		public override void hit_plane(Plane plane, Vector3 hitPos,
			ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
		{
			if (m_action == 1)
			{
				float dot;

				dot = Vector3.Dot(Actor.Velocity, plane.Normal);
				// Subtracting 1.5 times the normal component flips it and keeps half: falling at
				// 20 onto a floor leaves it rising at 10.
				Actor.Velocity -= plane.Normal * dot * 1.5f;

				// A wall facing +X sends the ball right and one facing -X sends it left; only
				// these steep normals count a bounce and break the block 2.5 units behind the hit
				// point.
				if (plane.Normal.X > 0.5f)
				{
					m_dir = 1;
					m_boundCoundH++;
					break_block(hitPos - plane.Normal * (2.5f), Actor,true);
				}
				else if (plane.Normal.X < -0.5f)
				{
					m_dir = -1;
					m_boundCoundH++;
					break_block(hitPos - plane.Normal * (2.5f),Actor,true);
				}
				hit_plane_move_pos(plane, coliRay, elapsed, planeVel);

				// The sixth wall bounce on layer 2 kills it.
				if (Actor.CurrentPosZ==2 && m_boundCoundH > 5)
				{
					dead_flag(true);
				}
			}
		}

		public override bool hit_missile(Missile m)
		{
			// ミサイルが当たったらブロックを破壊する
			ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
			GameSound.PlayCue(SoundTrack.BrakeBlock);
			node.AddParticle(m.Position, Vector3.Zero);
			// Any missile hit kills it after the block break effect plays at the missile's
			// position.
			dead_flag();
			return true;
		}

		/// <summary>
		/// 攻撃状態の取得
		/// </summary>
		/// <returns></returns>
		public override bool isAttack()
		{
			return m_isAttack;
		}

		/// <summary>
		/// 死亡処理
		/// </summary>
		public override void dead()
		{
			// Moves to layer 1 and hops up at 20 and back at -10 in Z, then state 2 fades it out.
			Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Stand);

			Actor.CurrentPosZ = 1;

			Vector3 jump = Vector3.Zero;
			jump.Y = 20f;
			jump.Z = -10;
			Actor.Velocity = jump;

			m_action = 2;		// 死亡状態
			m_removeCount = 0;

		}

		/// <summary>
		/// やられ判定
		/// </summary>
		/// <param name="attacker">攻撃者</param>
		/// <param name="hitPoint">アタックエフェクト出現位置</param>
		/// <param name="attackInfo">攻撃情報</param>
		/// <returns></returns>
		public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
		{

			// Only a ball on layer 2 can be beaten; otherwise the hit is refused with false.
			if (Actor.CurrentPosZ == 2)
			{
				dead_flag();

				// ドカンと破壊
				StageMapDrawable stageMap = Actor.Scene.StageMap;
				int x, y, z;
				// Snaps the effect to the map cell holding the ball: offset plus cell index times
				// unit size.
				stageMap.get_position(this.Actor.Position, out x, out y, out z);
				Vector3 blockPos = stageMap.Offset;
				blockPos.X += stageMap.UnitSize.X * x;
				blockPos.Y += stageMap.UnitSize.Y * y;
				blockPos.Z += stageMap.UnitSize.Z * z;

				GameSound.PlayCue(SoundTrack.BrakeEnemy01);
				ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
				if (node != null)
				{
					for (int i = 0; i < 1; i++)
					{
						node.AddParticle(blockPos, Vector3.Zero);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// ブルドーザー的に移動してるときはバウンドしてるので除外
		/// </summary>
		/// <param name="target"></param>
		/// <param name="plane"></param>
		/// <param name="elapsed"></param>
		/// <param name="umariLen"></param>
		public override void osiai(Actor target, Plane plane, float elapsed, float umariLen)
		{
			// フィートと接触。
			ActionControlFeito feito = target.ActionControl as ActionControlFeito;
			// Touching a Feito kills this ball whatever its state.
			if (feito != null)
			{
				dead_flag(true);
				return;
			}

			// 玉同士の場合強い方が勝つ
			ActionControlBoru boru = target.ActionControl as ActionControlBoru;
			if (boru != null)
			{
				// Both must be rolling; the higher bounce count survives and a tie kills this
				// ball.
				if (boru.m_action == 1 && m_action==1)
				{
					// 打ち出し中同士の場合強い方が勝つ
					if (m_boundCoundH > boru.m_boundCoundH)
					{
						boru.dead_flag(true);
					}
					else
					{
						this.dead_flag(true);
					}
				}
			}


		}

		/// <summary>
		/// 敵キャラクタか？を調べる。
		/// </summary>
		public override bool IsEnemy
		{
			get { return true; }
		}


		/// <summary>
		/// スコアを得る
		/// </summary>
		public override int SCORE
		{
			get 
			{
				return 100;
			}
		}

		/// <summary>
		/// 持ってるコイン数を得る
		/// </summary>
		public override int HasCoinNum
		{
			get
			{
				// Next(2) yields 0 or 1, so half of the calls give 2 coins.
				switch (LaGraphic.random.Next(2))
				{
					// 1/2の確率でコインを落とす
					case 0:
						return 2;	
					case 1:
						return 0;	
				}
				return 0;
			}
		}
	}
}
