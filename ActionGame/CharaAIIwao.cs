/*
 * Patrol-and-attack AI for an Iwao character. Each control tick it holds left or right on the
 * D-pad in its current direction, tries to attack the scene's active actor (or every versus-mode
 * actor), and reverses at ledges. Attack input goes through the actor's ActionControl only after
 * more than 3 seconds without attacking, and only with a target in reach ahead and at a similar
 * height. On wall contact, hit_plane either queues a follow-up attack when a Block lies ahead or
 * sets the direction from the wall normal.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// Iwaoキャラクタ行動アルゴリズム
    /// </summary>
    public class CharaAIIwao : CharaAI
    {
        /// <summary>
        /// Set by hit_plane when a Block tile is ahead; consumed by attack_check once the cooldown
        /// has passed and a target exists.
        /// </summary>
        bool m_nextAttack;
        /// <summary>
        /// Seconds since the actor last attacked; control resets it to 0 on every tick spent
        /// attacking.
        /// </summary>
        float m_attackAfterTime;
        /// <summary>
        /// Walking direction, +1 right or -1 left; it also places the attack reach box on the
        /// facing side.
        /// </summary>
        int m_dir = 1;
        public CharaAIIwao(Actor actor)
            : base(actor)
        {
        }
        public override void init()
        {
            m_dir = 1;
            m_nextAttack = false;
            m_attackAfterTime = 0;
        }
        public void attack_check(Actor target)
        {
            ActionControl control = m_actor.ActionControl;
            // 攻撃 
            ActionControlIwao control_iwao = control as ActionControlIwao;

            if (target != null)
            {
                Vector3 posTarget = target.Center - m_actor.Center;

                // Cooldown: no attack input until more than 3 seconds have passed since the last
                // attack.
                if (m_attackAfterTime > 3.0f)
                {
                    // The reach box is centred 6 units ahead in the walking direction with
                    // half-width 6. With m_dir = 1 and the actor centre at X = 0, a target centre
                    // anywhere strictly between X 0 and 12, within 7 in height, qualifies.
                    if ((control_iwao != null) && !control_iwao.isAttack() &&
                        (target.HP > 0))
                    {
                        // 攻撃
                        if (Math.Abs(target.Center.X - (m_actor.Center.X + 6.0f * m_dir)) < 6.0f &&
                            Math.Abs(target.Position.Y - m_actor.Position.Y) < 7.0f)
                        {
                            StageMapDrawable map = Actor.Scene.StageMap;

                            Vector3 dir = Actor.Skeleton.DirectionScaled;
                            dir.Normalize();
                            // Probes 7 units along the facing and 2 up. Map types 2 and 3 there
                            // (commented as sofa) make the attack also require a height gap under
                            // 2.5.
                            Vector3 test_end = Actor.Position + dir * 7.0f + Vector3.Up * 2.0f;
                            int type = map.get(test_end);
                            if (type == 2 || type == 3)
                            {
                                // ソファー
                                if (Math.Abs(target.Position.Y - m_actor.Position.Y) < 2.5f)
                                {
                                    control.input_button(ActionControl.InputKey.X);
                                }
                            }
                            else
                            {
                                // If the 7-unit probe finds neither type, the same probe repeats
                                // at 12 units. Only when both miss is the attack pressed with just
                                // the 7-unit height check.
                                test_end = Actor.Position + dir * 12.0f + Vector3.Up * 2.0f;
                                type = map.get(test_end);
                                if (type == 2 || type == 3)
                                {
                                    // ソファー
                                    if (Math.Abs(target.Position.Y - m_actor.Position.Y) < 2.5f)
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
                    }

                    // The queued follow-up fires as soon as the cooldown passes, whether or not
                    // the target is in reach or the actor is already attacking. In versus mode the
                    // first target consumes it.
                    if (m_nextAttack)
                    {
                        // ノックアップ直後の攻撃追撃
                        control.input_button(ActionControl.InputKey.X);
                        m_nextAttack = false;
                    }
                }
            }
        }
        public override void control(float elapsed)
        {
            StageMap map = Actor.Scene.StageMap;

            ActionControl control = m_actor.ActionControl;
            // 攻撃 
            if (control.isAttack())
            {
                m_attackAfterTime = 0;
            }
            else
            {
                m_attackAfterTime += elapsed;
            }

            // The direction is pressed every tick, so the actor keeps walking.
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
                foreach (Actor target in Actor.Scene.VSModeActors)
                {
                    attack_check(target);
                }
            }
            else
            {
                // Outside versus mode, only the scene's active actor is a target; attack_check
                // does nothing for null.
                attack_check(m_actor.Scene.ActiveActor);
            }

            // 壁チェックして方向を変える
            {
                // Probes 2 units ahead and 2.5 down, below the feet; an Air, Block or Temporary
                // tile there reverses the direction.
                Vector3 test_end = Actor.Position + Vector3.Right * m_dir * 2.0f + Vector3.Down * 2.5f;
                int type = map.get(test_end);
                if (type == (int)Block.ID.Air || type == (int)Block.ID.Block || type == (int)Block.ID.Temporary)
                {
                    m_dir *= -1;
                }
            }
        }
        /// <summary>
        /// Turns toward the wall's normal, unless a Block tile lies 5 units ahead and 2 up, which
        /// queues a follow-up attack and keeps the direction.
        /// </summary>
        public override void hit_plane(Plane plane)
        {
            StageMapDrawable map = Actor.Scene.StageMap;

            // ２段階先チェック
            Vector3 dir = Actor.Skeleton.DirectionScaled;
            dir.Normalize();
            Vector3 test_end = Actor.Position + dir * 5.0f + Vector3.Up * 2.0f;
            int type = map.get(test_end);
            if (type == (int)Block.ID.Block)
            {
                m_nextAttack = true;
                return;
            }

            // A wall normal with |X| over 0.5 sets the direction to that normal's sign, away from
            // the wall. Flatter normals such as floors leave it unchanged.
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
