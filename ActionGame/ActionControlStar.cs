/*
 * A pickup star actor. Each update refreshes its collision shapes. If the star is visible, its
 * "yarare" group touches the player's "item_get" group, and no scene event is running, it starts
 * the scene's get-star event. Wall hits do nothing, and missile hits report false.
 */
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.Device;

namespace ActionGame
{
    /// <summary>
    /// Star用アクションコントロール
    /// </summary>
    public class ActionControlStar : ActionControl
    {
        public override void init_after()
        {
            Actor.BBoxSize = 2.5f;
        }
        public bool hit_check(Actor target)
        {
            Plane plane;
            ColiBase s;
            ColiBase t;
            float time;
            // Only the yes/no result is used; the plane, shape and time outputs are discarded.
            if (Actor.Collision.hit_check(target.Collision, Actor.Collision.find_group("yarare"), target.Collision.find_group("item_get"), out plane, out s, out t, out time))
            {
                return true;
            }
            return false;
        }
        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // コリジョン情報を更新
            Actor.Collision.update_actor_collision(Actor.Matrix);

            Actor player = Actor.Scene.PlayerActor;

            // The scene-event check keeps the get-star event from being started again while any
            // scene event is active, so the repeated overlap frames that follow don't restart it.
            if (Actor.Visibility && hit_check(player) && !player.Scene.IsActiveSceneEvent)
            {
                player.Scene.m_sceneEventGetStar.start();
            }
        }

        public override void hit_plane(Plane plane,
                                    Vector3 hitPos,
                                    ColiRaySphere coliRay,
                                    float elapsed,
                                    Vector3 planeVel,
                                    Vector3 targetPos)
        {
        }
        public override bool hit_missile(Missile m)
        {
            return false;
        }
    }
}
