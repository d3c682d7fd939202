/*
 * Steers a walking enemy by feeding button presses to its ActionControl. Each control call walks
 * one way by m_dir. It then runs attack_check on each VS-mode actor, or else on the active actor.
 * It turns back when the cell ahead and below is Air, Block or Temporary. Attacks have a cooldown:
 * m_attackAfterTime is held at 2.5 while attacking and must rise past 3.0 again. hit_plane either
 * queues an attack on a block ahead or points the walk away from a wall.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class CharaAIDango : CharaAI
    {
        /// <summary>
        /// Set by hit_plane when a Block is ahead; used up by the next attack_check that passes the
        /// cooldown.
        /// </summary>
        bool m_nextAttack = false;
        float m_attackAfterTime;

        /// <summary>
        /// +1 walks right and -1 walks left; it also sets which side the attack range is measured
        /// on.
        /// </summary>
        int m_dir = 1;

        public CharaAIDango(Actor actor)
            : base(actor)
        {
        }

        public override void init()
        {
            m_dir = 1;
            m_nextAttack = false;
            m_attackAfterTime = 0.0f;
        }

        public void attack_check(Actor target)
        {
            ActionControl control = m_actor.ActionControl;
            // ControlDango is null for any other control type. That rules out the range attack but
            // not the queued one below.
            ActionControlDango ControlDango = control as ActionControlDango;
            if (target != null)
            {
                Vector3 dir = target.Center - m_actor.Center;

                if (m_attackAfterTime > 3.0f)
                {
                    // The target must be alive and within 6 units of a point 6 units ahead along
                    // m_dir, so 0 to 12 units in front of the centre, and within 7 units in
                    // height.
                    if (ControlDango != null && !ControlDango.isAttack() && target.HP > 0 &&
                        Math.Abs(target.Center.X - (m_actor.Center.X + 6.00f * m_dir)) < 6.00f &&
                        Math.Abs(target.Position.Y - m_actor.Position.Y) < 7.0f)
                    {
                        StageMapDrawable map = Actor.Scene.StageMap;
                        Vector3 vec = Actor.Skeleton.DirectionScaled;
                        vec.Normalize();
                        // Checks 7 units ahead along the facing, 2 units up. A type 2 or 3 cell
                        // there allows an attack only if the target is within 2.5 units in height.
                        // Any other cell leads to the same check 12 units ahead, and if that is
                        // clear too it attacks at once.
                        Vector3 pos1 = Actor.Position + vec * 7.0f + Vector3.Up * 2.0f;
                        int type = map.get(pos1);
                        if (type == 2 ||
                            type == 3)
                        {
                            if (Math.Abs(target.Position.Y - m_actor.Position.Y) < 2.50f)
                            {
                                control.input_button(ActionControl.InputKey.X);
                            }
                        }
                        else
                        {
                            Vector3 pos2 = Actor.Position + vec * 12.0f + Vector3.Up * 2.0f;
                            type = map.get(pos2);
                            if (type == 2 ||
                                type == 3)
                            {
                                if (Math.Abs(target.Position.Y - m_actor.Position.Y) < 2.50f)
                                {
                                    control.input_button(ActionControl.InputKey.X);
                                }
                            }
                            else
                            {
                                control.input_button(ActionControl.InputKey.X);
							}
                        }
                    }

                    // The queued attack fires even when the range test fails, but only once the
                    // cooldown has passed.
                    if (m_nextAttack == true)
                    {
                        control.input_button(ActionControl.InputKey.X);
                        m_nextAttack = false;
                    }
                }
            }
        }

        public override void control(float elapsed)
        {
            StageMap map = m_actor.Scene.StageMap;
            ActionControl control = m_actor.ActionControl;

            if (control.isAttack() == true)
            {
                // Setting it to 2.5 instead of 0 gives a cooldown of half a second after an attack
                // ends.
                m_attackAfterTime = 2.5f;
            }
            else
            {
                m_attackAfterTime += elapsed;
            }

            if (m_dir < 0)
            {
                control.input_button(ActionControl.InputKey.DPadLeft);
            }
            else
            {
                control.input_button(ActionControl.InputKey.DPadRight);
            }

            if (m_actor.Scene.VSMode)
            {
                foreach (Actor actor in Actor.Scene.VSModeActors)
                {
                    attack_check(actor);
                }
            }
            else
            {
                // Outside VS mode only ActiveActor is checked, and attack_check does nothing if it
                // is null.
                attack_check(m_actor.Scene.ActiveActor);
            }

            // Probes one cell below and 2 units ahead; an Air, Block or Temporary cell there makes
            // the enemy turn back.
            Vector3 hPos = Actor.Position + Vector3.Right * m_dir * 2.0f + Vector3.Down * 2.5f;
            int type = map.get(hPos);
            if (type == (int)Block.ID.Air ||
                type == (int)Block.ID.Block ||
                type == (int)Block.ID.Temporary)
            {
                m_dir = -m_dir;
            }
        }

        public override void hit_plane(Plane plane)
        {
            StageMapDrawable map = Actor.Scene.StageMap;
            Vector3 vec = Actor.Skeleton.DirectionScaled;
            vec.Normalize();

            Vector3 pos1 = Actor.Position + vec * 5.0f + Vector3.Up * 2.0f;
            int obj1 = map.get(pos1);
            // A Block cell 5 units ahead queues an attack on it instead of turning at the wall.
            if (obj1 == (int)Block.ID.Block)
            {
                m_nextAttack = true;
                return;
            }

            // A normal with X above 0.5 faces right, so the enemy walks right. Normals with |X| of
            // 0.5 or less leave the direction as it is.
            if (plane.Normal.X > 0.5f)
            {
                m_dir = 1;
            }
            else if (plane.Normal.X < -0.5f)
            {
                m_dir = -1;
            }
        }
    }
}
