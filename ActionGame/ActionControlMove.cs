using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public abstract partial class ActionControl
    {
        /// <summary>
        /// Pushes the actor out along the face normal until its sphere (at coliRay.m_end) just
        /// touches the face.
        /// </summary>
        public void hit_plane_move_pos(Plane plane, ColiRaySphere coliRay, float elapsed, Vector3 planeVel)
        {
            hit_plane_move_pos_smooth(plane, coliRay, elapsed, planeVel, 0.0f, 1.0f);
        }

        public void hit_plane_move_pos_hard(Plane plane, ColiRaySphere coliRay, float elapsed, Vector3 planeVel)
        {
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        /// <summary>
        /// A soft push: a sinking deeper than dist goes at once, the last dist only by the part
        /// power each hit, so the actor eases out of a wall.
        /// </summary>
        public void hit_plane_move_pos_smooth(Plane plane, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, float dist, float power)
        {
            float depth = coliRay.m_radius - plane.DotCoordinate(coliRay.m_end);
            if (depth <= 0.0f)
            {
                return;
            }
            Vector3 push = plane.Normal * (Math.Max(depth - dist, 0.0f) + Math.Min(depth, dist) * power);
            Actor.Position += push;
            coliRay.m_end += push;
        }
    }
}
