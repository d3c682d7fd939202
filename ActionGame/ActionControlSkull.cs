/*
 * Makes a hidden skull item that, when touched, vanishes and starts the scene's get-skull event.
 * Each frame update_action moves its collision to the actor matrix and, unless a scene event is
 * active, tests it against each VS mode actor or else the single player. hit_plane ignores planes
 * and hit_missile refuses missiles.
 */
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace ActionGame
{
	/// <summary>
	/// 隠しアイテム骨クラス
	/// </summary>
	public class ActionControlSkull : ActionControl
	{
		/// <summary>
		/// 初期化後実行処理
		/// </summary>
		public override void init_after()
		{
		}

		/// <summary>
		/// 当たり判定
		/// </summary>
		/// <param name="target">相手</param>
		/// <returns>当たり(true)</returns>
		public bool hit_check(Actor target)
		{
			Plane plane;
			ColiBase myColi;
			ColiBase targetColi;
			float normalLen;
			// Hits when its yarare group meets the target's item_get group; the plane and shapes
			// found are discarded.
			if (Actor.Collision.hit_check(target.Collision,
				Actor.Collision.find_group("yarare"),
				target.Collision.find_group("item_get"),
				out plane, out myColi, out targetColi, out normalLen))	return true;
			return false;
		}

		/// <summary>
		/// アクションの更新（フレーム補間位置での更新。ActorのUpdateAction後）
		/// </summary>
		/// <param name="prevFrame">前回のアクションフレーム</param>
		/// <param name="curFrame">今回のアクションフレーム</param>
		/// <param name="elapsed">経過秒数</param>
		public override void update_action(float prevFrame, float curFrame, float elapsed)
		{
			// Collision follows the actor even while it is hidden or an event runs.
			Actor.Collision.update_actor_collision((Actor.Matrix));

				if (Actor.Visibility && !Actor.Scene.IsActiveSceneEvent)
				{
					if (Actor.Scene.VSMode)
					{
						foreach (var vsactor in Actor.Scene.VSModeActors)
						{
							if(hit_check(vsactor))
							{
								// Hiding first stops a second pickup; in VS mode only the first
								// touching actor gets it.
								Actor.Visibility = false;
								vsactor.Scene.m_sceneEventGetSkull.start();
								break;
							}
						}
					}
					else
					{
						var playerActor = Actor.Scene.PlayerActor;
						if (hit_check(playerActor))
						{
							Actor.Visibility = false;
							playerActor.Scene.m_sceneEventGetSkull.start();
						}
					}
				}

		}

		/// <summary>
		/// 平面と衝突
		/// </summary>
		/// <param name="plane">当たった平面</param>
		/// <param name="hitPos">衝突位置</param>
		/// <param name="coliRay">球ー線の衝突判定情報</param>
		/// <param name="elapsed"></param>
		public override void hit_plane(Plane plane, Vector3 hitPos,
			ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
		{
		}

		/// <summary>
		/// ミサイルに当たった
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		public override bool hit_missile(Missile m)
		{
			return false;
		}
	}
}
