using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A sphere in the actor's space. CurrentPos is its centre in the world at the last
    /// ActorCollision.update_actor_collision.
    /// </summary>
    public class ColiSphere : ColiBase
    {
        public Vector3 m_local;
        public float Radius;
        public Vector3 CurrentPos;

        public ColiSphere(Vector3 local, float radius)
        {
            m_local = local;
            Radius = radius;
        }

        public BoundingSphere get_bounding_sphere(ref Matrix mat)
        {
            return new BoundingSphere(Vector3.Transform(m_local, mat), Radius);
        }
    }
}
