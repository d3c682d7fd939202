/*
 * Base class for actor AI: it keeps the actor it steers, and its virtual init, control and
 * hit_plane do nothing until a subclass overrides them.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class CharaAI
    {
        protected Actor m_actor;

        public Actor Actor
        {
            get { return m_actor; }
            set { m_actor = value; }
        }

        public CharaAI(Actor actor)
        {
            m_actor = actor;
        }

        public virtual void init()
        {
        }

        public virtual void control(float elapsed)
        {
        }

        public virtual void hit_plane(Plane plane)
        {
        }
    }
}
