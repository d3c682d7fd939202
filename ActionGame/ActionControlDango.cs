/*
 * Runs the Dango enemy. init_after puts it on layer 2 in Stand, zeroes a morph value buffer and
 * installs a six-ray collision outline. update_action steps the m_action state machine from the
 * AI's virtual pad through is_hold and is_press, and update_scene copies the buffer into the model
 * each frame. dead() is the one shown path into state 2: it drops the actor to layer 1, where
 * yarare no longer reacts.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// Small enemy on depth layer 2 that dies when hit from its side or below, or by a downward
    /// attack (as the toge and kiba do); missiles kill AvatarID 0 or 1.
    /// </summary>
    public class ActionControlDango : ActionControl
    {
        LaSys.ShapeWeight m_shapeWeight;
        /// <summary>
        /// One entry per morph weight, allocated only when "model/tekiA" is found; update_scene
        /// writes it into the model each frame.
        /// </summary>
        float[] m_shapeWeightValue;

        float m_time;
        float m_time2;

        bool m_isAttack;
        float m_attackTime;

        public float AttackTime
        {
            // Indexed by StageMode, so the cast value must be 0 to 6.
            get { return s_afAttackTime[(int)Actor.Scene.StageMode]; }
        }

        int m_action;
        int m_removeCount;
        public override void init_after()
        {
            AtModel modelPuchi = Actor.AttachContext.find_model("model/tekiA");
            if (modelPuchi != null)
            {
                m_shapeWeight = modelPuchi.ShapeWeight;
            }
            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                m_shapeWeightValue = new float[m_shapeWeight.m_weight.Count];
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeightValue[i] = 0.0f;
                }
            }

            m_time = 0.0f;
            m_time2 = 0.0f;
            Actor.CurrentPosZ = 2;
            Actor.Rot = Vector3.Up * 90.0f;
            m_action = 0;
            m_removeCount = 0;
            Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Stand);
            Actor.Velocity = Vector3.Zero;

            // The outline has a flat bottom from x -4 to 4 at y 0, sides up to y 2 and a top at y
            // 4 between x -2 and 2.
            Vector3[] v = new Vector3[]{
                new Vector3(-4, 2, 0),
                new Vector3(-2, 4, 0),
                new Vector3( 2, 4, 0),
                new Vector3( 4, 2, 0),
                new Vector3( 4, 0, 0),
                new Vector3(-4, 0, 0)
            };
            Ray[] ray = new Ray[6];
            for (int i = 0; i < 6; i++)
            {
                // Each ray runs from a vertex along the full edge to the next one, and (i + 1) % 6
                // closes the last edge back to the first vertex.
                ray[i] = new Ray(v[i], v[(i + 1) % 6] - v[i]);
            }
            Actor.ActorGroundCollisionLocal = ray;
            // Alpha is restored because state 2 fades it down.
            Actor.AttachContext.Alpha = 1.0f;
        }

        float[] s_afAttackTime = new float[7] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };

        /// <summary>
        /// m_action 0 walks the way the AI holds the pad; X crouches for AttackTime, then hops
        /// forward breaking the brick ahead (1); once dead it falls and fades out (2).
        /// </summary>
        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // Falls at 70 per second squared; hit_plane bounces it off the floor.
            Actor.VelocityY -= elapsed * 70.0f;
            // Defaults to the current facing, so states 1 and 2 keep the last direction.
            float dir = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1.0f : -1.0f;

            switch (m_action)
            {
                case 0:
                    if (is_hold(InputKey.DPadRight))
                    {
                        dir = 1.0f;
                    }
                    else if (is_hold(InputKey.DPadLeft))
                    {
                        dir = -1.0f;
                    }
                    // Rot Y -90 faces +X, 90 faces -X.
                    Actor.Rot = Vector3.Up * -90.0f * dir;
                    Actor.VelocityX = dir * 10.0f;

                    if (is_press(InputKey.X))
                    {
                        m_action = 1;
                        m_attackTime = 0.0f;
                        m_isAttack = true;
                        Actor.shift(get_action(EActionID.Attack));
                    }
                    break;
                case 1:
                    m_attackTime += elapsed;
                    // Holds still during the crouch.
                    if (m_attackTime < AttackTime)
                    {
                        Actor.VelocityX = 0.0f;
                    }
                    else if (m_attackTime - elapsed < AttackTime)
                    {
                        // Fires only on the frame that crosses AttackTime. With steps of 0.03 the
                        // totals are 0.03, 0.06, 0.09 and 0.12, and at 0.12 the previous 0.09 is
                        // below 0.1, so the hop starts.
                        Actor.Velocity = new Vector3(dir * 10.0f, 30.0f, 0.0f);
                        // The brick probe is 5 ahead and 2.5 up from Position.
                        break_block(Actor.Position + Vector3.Right * dir * 5.0f + Vector3.Up * 2.5f, Actor);
                    }
                    // Up at 30 and down at 70 per second squared: back on the floor after 2 * 30 / 70 s.
                    else if (m_attackTime > AttackTime + 2.0f * 30.0f / 70.0f)
                    {
                        // With AttackTime 0.1, this happens once m_attackTime passes about 0.96
                        // seconds.
                        m_action = 0;
                        m_isAttack = false;
                        Actor.shift(get_action(EActionID.Stand));
                    }
                    break;
                case 2:
                    // Fades out over 30 frames, then leaves the stage.
                    m_removeCount++;
                    // After 15 frames alpha is 0.5. It goes below zero on the same frame the actor
                    // is hidden.
                    Actor.AttachContext.Alpha = 1.0f - m_removeCount / 30.0f;
                    if (m_removeCount > 30)
                    {
                        Actor.IsActionControl = false;
                        Actor.Visibility = false;
                        Actor.IsCollide = false;
                    }
                    break;
            }
        }

        public override void update_scene()
        {
            if (m_shapeWeight != null)
            {
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeight.m_weight[i].Value = m_shapeWeightValue[i];
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            
            float d = Vector3.Dot(Actor.Velocity, plane.Normal);
            // Removing 1.5 times the normal part reflects half of it: a fall at -20 onto a floor
            // leaves 10 upward.
            Actor.Velocity -= plane.Normal * d * 1.5f;

            if (Actor.CharaAI != null)
            {
                Actor.CharaAI.hit_plane(plane);
            }
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        public override bool hit_missile(Missile m)
        {
            LaSys.ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            effect.AddParticle(m.Position, Vector3.Zero);
            // Other AvatarIDs still get the effect and sound, and the missile counts as hit.
            switch (Actor.AvatarID)
            {
                case 0:
                case 1:
                    dead_flag();
                    break;
            }
            return true;
        }

        public override bool isAttack()
        {
            return m_isAttack;
        }

        public override void dead()
        {
            Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Stand);
            // Layer 1 puts it out of reach of yarare, which needs layer 2; it is thrown up at 30
            // and back at -10 on Z.
            Actor.CurrentPosZ = 1;

            Vector3 vel = Vector3.Zero;
            vel.Y = 30.0f;
            vel.Z = -10.0f;
            Actor.Velocity = vel;
            m_action = 2;
            m_removeCount = 0;
            m_time = 0.0f;
        }

        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            // A null attacker cannot kill it, because its position is needed below.
            if (Actor.CurrentPosZ != 2 || attacker == null)
            {
                return false;
            }

            ActionControlPerson apc = attacker.ActionControl as ActionControlPerson;
            if (apc != null)
            {
                float y = apc.Actor.Position.Y;
                // The Dango dies when the attacker's Y is below the Dango's Y + 4, or on a
                // downward attack. With the Dango at Y 0, an attacker at Y 3 kills it, while one
                // at Y 6 does not unless it attacks downward. Attackers that are not
                // ActionControlPerson never kill it.
                if (Actor.Position.Y + 4.0f > y || attackInfo.Dir == AttackDir.down)
                {
                    GameSound.PlayCue(SoundTrack.BrakeEnemy01);
                    dead_flag();
                    return true;
                }
            }

            return false;
        }

        public override void osiai(Actor target, Plane plane, float elapsed, float umariLen)
        {
        }

        public override bool IsEnemy { get { return true; } }
        public override int SCORE { get { return 500; } }
        public override int HasCoinNum
        {
            get
            {
                // Rolled again on every read: 3 coins or none, with even odds.
                int r = LaSys.LaGraphic.random.Next(2);
                switch (r)
                {
                    case 0: return 3;
                    case 1: return 0;
                }
                return 0;
            }
        }
    }
}
