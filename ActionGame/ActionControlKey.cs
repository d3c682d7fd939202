/*
 * Turns an actor into a collectible key. Each frame it moves its collision shapes to the actor's
 * current matrix and tests its "yarare" group against a target's "item_get" group. On contact it
 * plays the GetAvatar cue and starts the target scene's get-key event. In VS mode every actor in
 * VSModeActors is tested; otherwise only the scene's player actor is. Plane hits and missiles do
 * nothing.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class ActionControlKey : ActionControl
    {
        Matrix m_initMatrix = Matrix.Identity;
        public Matrix InitMatrix { get { return m_initMatrix; } }

        public override void init_after()
        {
            // Stores a copy of the placement matrix at init, so InitMatrix keeps the start pose
            // however the actor moves later.
            m_initMatrix = Actor.Matrix;

            Actor.Velocity = Vector3.Zero;

        }

        public bool hit_check(Actor target)
        {
            Plane plane;
            Sphere worldSphere;
            Vector3 addVel;
            float hitTime;

            if (Actor.Collision.hit_check(target.Collision, Actor.Collision.find_group("yarare"), target.Collision.find_group("item_get"), out plane, out worldSphere, out addVel, out hitTime))
            {
                return true;
            }
            return false;
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // Collision has to follow the current matrix before hit_check runs, so the test uses
            // where the key is now.
            Actor.Collision.update_actor_collision(Actor.Matrix);

            if (Actor.Scene.VSMode)
            {
                if (Actor.Visibility)
                {
                    foreach (Actor target in Actor.Scene.VSModeActors)
                    {
                        // The IsActiveSceneEvent check stops the event from being started again
                        // while one is running, since contact can last over several frames.
                        if (hit_check(target) && (target.Scene.IsActiveSceneEvent == false))
                        {
                            GameSound.PlayCue(SoundTrack.GetAvatar);
                            target.Scene.m_sceneEventGetKey.start();
                        }
                    }
                }
            }
            else
            {
                Actor target = Actor.Scene.PlayerActor;

                if (Actor.Visibility && hit_check(target) && (target.Scene.IsActiveSceneEvent == false))
                {
                    GameSound.PlayCue(SoundTrack.GetAvatar);
                    target.Scene.m_sceneEventGetKey.start();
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
