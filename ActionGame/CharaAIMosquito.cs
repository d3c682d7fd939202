/*
 * Steers a flying enemy straight at the scene's active actor. Each call presses left or right
 * toward the target, and presses A whenever the target's centre is higher. With no active actor it
 * sends nothing.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class CharaAIMosquito : CharaAI
    {
        Actor m_target;

        public CharaAIMosquito(Actor actor)
            : base(actor)
        {
        }

        public override void control(float elapsed)
        {
            ActionControl control = m_actor.ActionControl;

            m_target = m_actor.Scene.ActiveActor;

            if (m_target != null)
            {
                Vector3 dir = m_target.Center - m_actor.Center;

                // A dir.X of exactly 0 counts as right.
                if (dir.X < 0)
                {
                    control.input_button(ActionControl.InputKey.DPadLeft);
                }
                else
                {
                    control.input_button(ActionControl.InputKey.DPadRight);
                }

                if (dir.Y > 0)
                {
                    control.input_button(ActionControl.InputKey.A);
                }
            }
        }
    }
}
