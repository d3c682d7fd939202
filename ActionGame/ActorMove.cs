using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public partial class Actor
    {
        /// <summary>
        /// Stands the actor on other actors and on flying blocks. Their ground edges
        /// (ActorGroundCollisionGlobal) are one-sided: each faces to the left of its direction, so
        /// a pot's outline faces outwards. With this frame's move applied, a ray sphere that came
        /// from the open side and now touches an edge goes to hit_plane_actor, which pushes the
        /// actor out. On a hit the move becomes the corrected one and true is returned; the actor
        /// itself is left in place.
        /// </summary>
        bool update_position_actor_ground(float elapsed, ref bool isGround, ref Vector3 move)
        {
            if (Collision == null || Collision.m_ray == null)
            {
                return false;
            }
            Vector3 startPos = Position;
            Position += move;
            Collision.update_ray_collision(startPos, Position, Matrix);
            bool isHit = false;
            foreach (Actor target in m_scene.Actors)
            {
                // An object at rest stands in the stage map as blocks and leaves its edges off.
                if (target == this || !target.IsExist || !target.Visibility || !target.IsActorCollisionEnable ||
                    target.CurrentPosZ != CurrentPosZ || target.ActorGroundCollisionGlobal == null)
                {
                    continue;
                }
                isHit |= hit_ground_edges(target.ActorGroundCollisionGlobal, target.Velocity, target, startPos, elapsed);
            }
            // A flying block has edges and no actor: it is passed as no target, with its velocity.
            foreach (MissileBlock block in m_scene.Missiles)
            {
                if (block.Exist)
                {
                    isHit |= hit_ground_edges(block.ActorGroundCollisionGlobal, block.Velocity, null, startPos, elapsed);
                }
            }
            move = Position - startPos;
            Position = startPos;
            return isHit;
        }

        /// <summary>
        /// Tests the actor's ray spheres against one set of ground edges moving at planeVel.
        /// </summary>
        bool hit_ground_edges(ColiEdge[] edges, Vector3 planeVel, Actor target, Vector3 startPos, float elapsed)
        {
            bool isHit = false;
            foreach (ColiEdge edge in edges)
            {
                Vector3 dir = edge.m_end - edge.m_start;
                dir.Z = 0;
                Vector3 normal = Vector3.Normalize(new Vector3(-dir.Y, dir.X, 0));
                foreach (ColiRaySphere ray in Collision.m_ray)
                {
                    Vector3 center = ray.m_end;
                    center.Z = edge.m_start.Z;
                    float t = MathHelper.Clamp(Vector3.Dot(center - edge.m_start, dir) / dir.LengthSquared(), 0, 1);
                    Vector3 closest = edge.m_start + dir * t;
                    Plane plane = new Plane(normal, -Vector3.Dot(normal, closest));
                    Vector3 start = ray.m_start;
                    start.Z = closest.Z;
                    if (plane.DotCoordinate(start) < 0 || Vector3.Distance(center, closest) >= ray.m_radius)
                    {
                        continue;
                    }
                    m_actionControl.hit_plane_actor(plane, closest, ray, elapsed, planeVel, target);
                    Collision.update_ray_collision(startPos, Position, Matrix);
                    isHit = true;
                }
            }
            return isHit;
        }
    }
}
