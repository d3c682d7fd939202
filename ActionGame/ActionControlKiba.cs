using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ActionGame
{
	/// <summary>
	/// Tusked enemy that rests on a map cell. m_action 5 marks the dead state.
	/// </summary>
	public class ActionControlKiba : ActionControl
	{
		private bool m_isAttack;

		/// <summary>攻撃時間</summary>
		private float m_attackTime;

		/// <summary>フィートの移動速度</summary>
		private float[] s_afFeitoSpeed = 
		{
			10f,		// ステージモード _1
			10f,		// ステージモード _2
			15f,		// ステージモード _3
			20,			// ステージモード _4
			20,			// ステージモード _5
			20,			// ステージモード _6
			20,			// ステージモード _7
		};

		/// <summary>フィートの移動速度</summary>
		public float FeitoSpeed { get { return s_afFeitoSpeed[(int)Actor.Scene.StageMode]; } }

		/// <summary>ボール発射間隔</summary>
		private float[] s_afShotInterval = 
		{
			6,		// ステージモード _1
			6,		// ステージモード _2
			4.5f,	// ステージモード _3
			3,		// ステージモード _4
			3,		// ステージモード _5
			3,		// ステージモード _6
			3,		// ステージモード _7
		};
		/// <summary>ボール発射間隔</summary>
		public float ShotInterval { get { return s_afShotInterval[(int)Actor.Scene.StageMode]; } }

		/// <summary>ボール発射間隔</summary>
		private float[] s_afShotIntervalFast = 
		{
			1,		// ステージモード _1
			1,		// ステージモード _2
			1,		// ステージモード _3
			1,		// ステージモード _4
			1,		// ステージモード _5
			1,		// ステージモード _6
			1,		// ステージモード _7
		};
		/// <summary>ボール発射間隔</summary>
		public float ShotIntervalFast { get { return s_afShotIntervalFast[(int)Actor.Scene.StageMode]; } }

		/// <summary>発射時間</summary>
		private float m_timeShot;
		/// <summary>ターゲット</summary>
		private Actor m_actorShot;

		/// <summary>ターゲット位置</summary>
		private Vector3 m_targetPos = Vector3.Zero;

		/// <summary>指定時間で移動</summary>
		private float m_targetTime = 3f;

		/// <summary>Shapeウエイト</summary>
		private ShapeWeight m_shapeWeight;

		private float[] s_afAttackSpeed =
		{
			0.5f,		// ステージモード _1
			0.5f,		// ステージモード _2
			0.75f,		// ステージモード _3
			1,			// ステージモード _4
			1,			// ステージモード _5
			1,			// ステージモード _6
			1,			// ステージモード _7
		};
		public float AttackSpeed { get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; } }

		private Vector3 m_playerPos = Vector3.Zero;

		/// <summary>
		/// 移動インデックス
		/// </summary>
		private int m_action;
		/// <summary>
		/// 自殺時間
		/// </summary>
		private int m_removeCount;
		private float m_time;
		private float m_randTime;

		public ActionControlKiba()
		{
		}

		/// <summary>
		/// 初期化後実行処理
		/// </summary>
		public override void init_after()
		{
			Actor.AttachContext.Alpha = 1f;
			Actor.HP = 1;

			Vector3 pos = Actor.Position;
			StageMapDrawable stageMap = Actor.Scene.StageMap;
			int keyX, keyY, keyZ;
			stageMap.get_position(Actor.Position, out keyX, out keyY, out keyZ);
			// The Z layer comes from the map cell, so the layer-based coin drop depends on where
			// the enemy is placed.
			Actor.CurrentPosZ = keyZ;

			if (stageMap != null)
			{
				switch (Actor.AvatarID)
				{
				case 0:
				case 1:
					// 通常はダイヤ
					if (stageMap.get(pos) == (int)StageMapDrawable.MapStateType.MAP_BLOCK_0)
					{
						stageMap.set(pos, (int)StageMapDrawable.MapStateType.MAP_BLOCK_4);
					}
					// 最初はすぐに打たない
					m_timeShot = ShotInterval - 3;
					break;
				case 2:
					// Avatar 2 only sets a hit-block flag and keeps the default shot timer.
					Actor.HitBlockFlag = 0x0000004C;
					break;
				}
			}
			// The last character of the name must be a digit, or int.Parse throws. It sets a
			// per-enemy time offset of 0 to 9.
			int randID = int.Parse(Actor.Name.Substring(Actor.Name.Length - 1, 1));
			m_randTime = randID;

			Actor.BBoxSize = 5;
			LaSys.AtModel model = Actor.AttachContext.find_model(@"model/tekiD");
			if (model != null)
			{
				m_shapeWeight = model.ShapeWeight;
			}
			if (m_shapeWeight != null)
			{
				// The null check covers a missing "model/tekiD" model.
				m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
			}


		}

		/// <summary>
		/// Turns to the player as the AI steers; every ShotInterval seconds it opens its mouth and
		/// spits a hidden Feito (avatar 0) at the player. Avatar 2 holds no map cell and flies
		/// after the player. Once dead it falls and fades out.
		/// </summary>
		public override void update_action(float prevFrame, float curFrame, float elapsed)
		{
			if (m_action == 5)
			{
				// Falls like Feito and fades out over 30 frames, then hides.
				Actor.VelocityY = MathHelper.Max(-50, Actor.Velocity.Y - elapsed * 70);
				m_removeCount++;
				Actor.AttachContext.Alpha = 1f - m_removeCount / 30f;
				if (m_removeCount > 30)
				{
					Actor.IsActionControl = false;
					Actor.Visibility = false;
					Actor.IsCollide = false;
				}
				return;
			}

			m_playerPos = Actor.Scene.ActiveActor.Position;
			// Rot Y -90 faces +X, 90 faces -X.
			Actor.Rot = Vector3.Up * (is_hold(InputKey.DPadRight) ? -90 : 90);

			if (Actor.AvatarID == 2)
			{
				// Heads for the player at the speed that would get there in m_targetTime seconds.
				m_targetPos = m_playerPos;
				Actor.Velocity = (m_targetPos - Actor.Position) / m_targetTime;
			}
			else
			{
				// Rests on its map cell.
				Actor.Velocity = Vector3.Zero;
			}

			if (!m_isAttack)
			{
				m_timeShot += elapsed;
				if (m_timeShot > ShotInterval)
				{
					// The ball is a hidden Feito (avatar 0); with none free, it looks again after
					// ShotIntervalFast.
					m_actorShot = null;
					foreach (Actor actor in Actor.Scene.Actors)
					{
						if (actor.ActionControl is ActionControlFeito && actor.AvatarID == 0 && !actor.Visibility)
						{
							m_actorShot = actor;
							break;
						}
					}
					if (m_actorShot == null)
					{
						m_timeShot = ShotInterval - ShotIntervalFast;
					}
					else
					{
						m_isAttack = true;
						m_attackTime = 0;
						m_timeShot = 0;
						Actor.shift(get_action(EActionID.Attack));
						GameSound.PlayCue(SoundTrack.OpenKiba);
					}
				}
			}
			else
			{
				float prevTime = m_attackTime;
				m_attackTime += elapsed * AttackSpeed;
				// Half way, with the mouth wide open, it spits the ball at the player.
				if (prevTime < 0.5f && m_attackTime >= 0.5f && !m_actorShot.Visibility)
				{
					m_actorShot.ActionControl.appear(Actor.Position, Vector3.Normalize(m_playerPos - Actor.Position) * FeitoSpeed);
					m_actorShot.ActiveAction = m_actorShot.ActionControl.get_action(EActionID.Attack);
					GameSound.PlayCue(SoundTrack.Spit);
				}
				if (m_attackTime >= 1)
				{
					m_isAttack = false;
					Actor.shift(get_action(EActionID.Stand));
				}
			}

			if (m_shapeWeight != null)
			{
				// The mouth opens and closes again over the attack.
				m_shapeWeight.m_weight[1].Value = m_isAttack ? MathHelper.Min(m_attackTime, 1 - m_attackTime) * 2 : 0;
			}
		}

		/// <summary>
		/// やっつけられた処理
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		public override bool hit_missile(Missile m)
		{
			ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
			GameSound.PlayCue(SoundTrack.BrakeBlock);
			node.AddParticle(m.Position, Vector3.Zero);
			// Every avatar plays the effect and consumes the missile, but only avatar 0 dies from
			// it.
			switch (Actor.AvatarID) 
			{
			case 0:
				dead_flag();
				break;
			}

			return true;
		}

		/// <summary>
		/// 死亡処理
		/// </summary>
		public override void dead()
		{
			ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
			node.AddParticle(Actor.Position, Vector3.Zero);
			Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Stand);

			Actor.CurrentPosZ = 1;

			Vector3 jump = Vector3.Zero;
			jump.Y = 30;
			jump.Z = -10;
			Actor.Velocity = jump;

			m_action = 5;		// 死亡状態
			m_removeCount = 0;
			m_time = 0;
			// Clears the map cell this enemy held and marks the map instances to be rebuilt.
			Actor.Scene.StageMap.set_remove(Actor.Position, 0);
			Actor.Scene.StageMap.ModifyInstanceDrawPart = true;
			Actor.HP = 0;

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
			if (this.Actor.IsLive && attacker != null)
			{
				{
					ActionControlPerson personac = attacker.ActionControl as ActionControlPerson;
					if (personac != null)
					{
						float playerY = personac.Actor.Position.Y;
						// A stomp counts when the enemy is above the attacker's feet minus 0.4 of
						// a cell, or when the attack points down. Other hits from a person do
						// nothing.
						if (Actor.Position.Y > playerY
							- attacker.Scene.StageMap.UnitSize.Y * 0.4f
							|| attackInfo.Dir == AttackDir.down )
						{

							GameSound.PlayCue(SoundTrack.BrakeEnemy01);
							dead_flag();

							return true;
						}
					}
				}
			}
			return false;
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
			float dot;

			dot = Vector3.Dot(Actor.Velocity, plane.Normal);

			// Above speed 10 the enemy bounces back at half strength. Slower, it only loses the
			// speed into the plane and slides.
			if (Actor.Velocity.Length() > 10)
			{
				Actor.Velocity -= plane.Normal * dot * 1.5f;
			}
			else
			{
				Actor.Velocity -= plane.Normal * dot;
			}

			hit_plane_move_pos(plane, coliRay, elapsed, planeVel);


		}

		/// <summary>
		/// 攻撃した?
		/// 
		/// 無敵とやられ
		/// 
		/// </summary>
		/// <returns></returns>
		public override bool isAttack()
		{
			return m_isAttack;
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
				return 500;
			}
		}

		/// <summary>
		/// 持ってるコイン数を得る
		/// </summary>
		public override int HasCoinNum
		{
			get
			{
				switch (Actor.CurrentPosZ) 
				{
				case 2:
					// Only on layer 2: 3, 2 or 0 coins, each with probability 1/3. Other layers
					// drop nothing.
					switch (LaGraphic.random.Next(3))
					{
					case 0:
						return 3;	
					case 1:
						return 2;
					}
					break;
				}
				return 0;
			}
		}
	}
}
