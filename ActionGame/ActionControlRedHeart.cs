/*
 * Controls a red heart pickup that stays hidden until appear places it and shows it. While it is
 * visible, each frame tests the scene's player actor against points 3 and 8 units above the
 * player, with a 3-unit radius. On a hit it starts the scene's heart event. This control never
 * hides the actor itself. Plane hits do nothing, and every missile gets false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using LaSys.ModelEffect;
using LaSys;

namespace ActionGame
{
    public class ActionControlRedHeart : ActionControl
    {
        /// <summary>
        /// Hidden from the start, so no pickup test runs before appear.
        /// </summary>
        public override void init_after()
        {
            // 表示
            Actor.Visibility = false;
        }

        public override void appear(Vector3 pos, Vector3 vel)
        {
            Actor.Position = pos;
            Actor.Visibility = true;
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            if (Actor.Visibility)
            {
                Scene scene = Actor.Scene;

                Vector3 UP_8 = Vector3.Up * 8.0f;

                Actor playerActor = scene.PlayerActor;
                Vector3 v = playerActor.Position + Vector3.Up * 3.0f - Actor.Position;
                // Example: player at (0,0,0) and heart at (0,4,0). The 3-up probe is 1 away, which
                // is under 3, so the event starts.
                if (v.Length() < 3.0f || (playerActor.Position + UP_8 - Actor.Position).Length() < 3.0f)
                {
                    // またね
                    playerActor.Scene.m_sceneEventGetHeart.start();
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
        }

        public override bool hit_missile(Missile m)
        {
            return false;
        }
    }
}
