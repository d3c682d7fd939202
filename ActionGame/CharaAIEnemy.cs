/*
 * Gives an enemy random button input that leans toward chasing. While a pause timer runs, it sends
 * no input. Otherwise, each call has a 6% chance to point the stored move key at the active
 * actor's side, or to pick a side at random with no target; that key is then pressed while a
 * target exists. On the ground it presses A, B and X at small odds, and presses X again inside a
 * shift window that leads to an AC_COM_2 action. In the air it gets one random X per jump.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class CharaAIEnemy : CharaAI
    {
        float m_waitTimer;
        ActionControl.InputKey m_moveKey;
        Actor m_target;
        int m_jumpAttackNum;

        public CharaAIEnemy(Actor actor) : base(actor)
        {
        }

        public override void control(float elapsed)
        {
            ActionControl control = m_actor.ActionControl;
            // Each press fires when NextDouble is above its threshold: 0.98 means a 2% chance per
            // call, and 0.97 for avatar 12 means 3%.
            float rand1 = 0.98f;
            float rand2 = 0.98f;
            float rand3 = 0.98f;
            float stopRand = 0.99f;
            float chaneMoveRand = 0.94f;
            float Wait = 1.0f;

            switch (Actor.AvatarID)
            {
                case 12:
                    rand1 = 0.97f;
                    rand2 = 0.97f;
                    rand3 = 0.97f;
                    Wait = 0.5f;
                    break;
            }

            m_target = m_actor.Scene.ActiveActor;

            if (this.Actor.IsGround)
            {
                // Landing resets the air-attack count, so the next jump may attack once.
                m_jumpAttackNum = 0;
            }

            if (m_waitTimer > 0.0f)
            {
                m_waitTimer -= elapsed;
                // Setting A clears the move key, because the switch below presses only D-pad keys.
                // After the pause the enemy stands still until a later 6% roll picks a side.
                m_moveKey = ActionControl.InputKey.A;
                return;
            }

            if (LaGraphic.random.NextDouble() > chaneMoveRand)
            {
                if (m_target != null)
                {
                    if (this.Actor.Position.X < m_target.Position.X)
                    {
                        m_moveKey = ActionControl.InputKey.DPadRight;
                    }
                    else
                    {
                        m_moveKey = ActionControl.InputKey.DPadLeft;
                    }
                }
                else
                {
                    if (LaGraphic.random.Next(2) == 0)
                    {
                        m_moveKey = ActionControl.InputKey.DPadRight;
                    }
                    else
                    {
                        m_moveKey = ActionControl.InputKey.DPadLeft;
                    }
                }
            }

            if (m_target != null)
            {
                Vector3 dir = m_target.Center - m_actor.Center;

                switch (m_moveKey)
                {
                    case ActionControl.InputKey.DPadLeft:
                        control.input_button(ActionControl.InputKey.DPadLeft);
                        break;
                    case ActionControl.InputKey.DPadRight:
                        control.input_button(ActionControl.InputKey.DPadRight);
                        break;
                }

                if (this.Actor.IsGround)
                {
                    if (LaGraphic.random.NextDouble() > rand3)
                    {
                        control.input_button(ActionControl.InputKey.A);
                    }

                    if (LaGraphic.random.NextDouble() > rand2)
                    {
                        control.input_button(ActionControl.InputKey.B);
                    }

                    if (LaGraphic.random.NextDouble() > rand1)
                    {
                        control.input_button(ActionControl.InputKey.X);
                    }

                    if (LaGraphic.random.NextDouble() > 0.0f)
                    {
                        foreach (ShiftParam s in control.ActiveAction.ShiftParams)
                        {
                            // The frame must be above m_start and no higher than m_end for X to be
                            // pressed toward an AC_COM_2 follow-up.
                            if (s.m_start < control.Actor.Frame && control.Actor.Frame <= s.m_end)
                            {
                                if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_2)
                                {
                                    control.input_button(ActionControl.InputKey.X);
                                }
                            }
                        }
                    }
                }
                else if (m_jumpAttackNum == 0)
                {
                    if (LaGraphic.random.NextDouble() > rand1)
                    {
                        control.input_button(ActionControl.InputKey.X);
                        m_jumpAttackNum++;
                    }
                }
                // Each call has a 1% chance to start a pause of Wait seconds (0.5 for avatar 12).
                // A pause can start only while there is a target.
                if (LaGraphic.random.NextDouble() > stopRand)
                {
                    m_waitTimer = Wait;
                }
            }
        }
    }
}
