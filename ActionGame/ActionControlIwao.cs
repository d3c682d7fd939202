/*
 * Runs the Iwao enemy, which walks at 5 in m_dir from the AI's pad and leaps high to attack. Its
 * collision outline is a four-ray box from y 4 to 12. State 1 crouches for AttackTime, leaps, and
 * returns to walking when hit_plane reports ground; morph weight 1 is 1 while the attack lasts.
 * dead() zeroes HP and moves it to layer 1 and state 2, and 30 frames later it is removed. yarare
 * and hit_missile kill AvatarID 0 and 1; both return true for every ID.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class ActionControlIwao : ActionControl
    {
        /// <summary>
        /// Launched at 70 under 100 of gravity, the leap peaks at 70² / 200 = 24.5 units after 0.7
        /// seconds and lands after 1.4 seconds.
        /// </summary>
        private const float JUMP_POWER = 70.0f;
        private const float GRAVITY_POWER = 100.0f;

        private bool m_isAttack;

        /// <summary>
        /// One entry per StageMode (0 to 6); all modes currently share one value.
        /// </summary>
        float[] s_afAttackTime = new float[7] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
        public float AttackTime
        {
            get { return s_afAttackTime[(int)Actor.Scene.StageMode]; }
        }
        float[] s_afAttackSpeed = new float[7] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
        public float AttackSpeed
        {
            get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; }
        }

        /// <summary>
        /// Walking direction, 1 or -1; it starts at -1, toward -X.
        /// </summary>
        public int m_dir = -1;
        public ActionControlIwao()
        {
        }

        float m_time;
        LaSys.ShapeWeight m_shapeWeight;
        float[] m_shapeWeightValue;
        public override void init_after()
        {
            m_action = 0;
            m_time2 = 0.0f;
            m_attackTime = 0.0f;
            m_removeCount = 0;

            AtModel modelPuchi = Actor.AttachContext.find_model("model/tekiB");
            if (modelPuchi != null)
            {
                m_shapeWeight = modelPuchi.ShapeWeight;
            }
            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                // Weight 1 is indexed directly here. The buffer below starts all zero, so the
                // model shows weight 1 off until an attack.
                m_shapeWeight.m_weight[1].Value = 0.0f;
                m_shapeWeightValue = new float[m_shapeWeight.m_weight.Count];
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeightValue[i] = 0.0f;
                }
            }

            Actor.Velocity = Vector3.Zero;
            Actor.HitBlockFlag = 0x5C;

            Vector3[] v = new Vector3[]{
                new Vector3(-4, 12, 0),
                new Vector3(4, 12, 0),
                new Vector3(4,  4, 0),
                new Vector3(-4,  4, 0)
            };
            Ray[] ray = new Ray[4];
            for (int i = 0; i < 4; i++)
            {
                // Each ray spans one edge of the box, and (i + 1) % 4 closes it from (-4, 4) back
                // to (-4, 12).
                ray[i] = new Ray(v[i], v[(i + 1) % 4] - v[i]);
            }
            Actor.ActorGroundCollisionLocal = ray;
        }

        int m_action;
        float m_time2;
        float m_attackTime;
        int m_removeCount;
        float m_coliPos;

        /// <summary>
        /// m_action 0 walks the way the AI holds the pad; X on the ground crouches for AttackTime,
        /// then leaps high to come down on the target, until it lands (1); once dead it falls and
        /// fades out (2).
        /// </summary>
        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            Actor.VelocityY -= elapsed * GRAVITY_POWER;

            switch (m_action)
            {
                case 0:
                    if (is_hold(InputKey.DPadRight))
                    {
                        m_dir = 1;
                    }
                    else if (is_hold(InputKey.DPadLeft))
                    {
                        m_dir = -1;
                    }
                    // Rot Y -90 faces +X, 90 faces -X.
                    Actor.Rot = Vector3.Up * -90.0f * m_dir;
                    Actor.VelocityX = m_dir * 5.0f;

                    // The attack starts only from the ground, so a press in mid-air is ignored.
                    if (is_press(InputKey.X) && Actor.IsGround)
                    {
                        m_action = 1;
                        m_attackTime = 0.0f;
                        m_isAttack = true;
                        Actor.shift(get_action(EActionID.Attack));
                    }
                    break;
                case 1:
                    m_attackTime += elapsed;
                    // Holds still while crouching.
                    if (m_attackTime < AttackTime)
                    {
                        Actor.VelocityX = 0.0f;
                    }
                    else if (m_attackTime - elapsed < AttackTime)
                    {
                        // The leap moves sideways at 5 times AttackSpeed, which is 5 at the
                        // current values, and goes up at 70.
                        Actor.Velocity = new Vector3(m_dir * 5.0f * AttackSpeed, JUMP_POWER, 0.0f);
                    }
                    // The leap's first step took it off the floor, so ground now means it landed.
                    else if (Actor.IsGround)
                    {
                        m_action = 0;
                        m_isAttack = false;
                        Actor.shift(get_action(EActionID.Stand));
                    }
                    if (m_shapeWeightValue != null)
                    {
                        // Written every frame of state 1, so it drops back to 0 on the landing
                        // frame.
                        m_shapeWeightValue[1] = m_isAttack ? 1.0f : 0.0f;
                    }
                    break;
                case 2:
                    // Falls for 30 frames, then leaves the stage (init_after keeps its alpha, so
                    // it does not fade).
                    m_removeCount++;
                    // After 30 frames of falling, action control, visibility and collision are all
                    // switched off.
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
            // Only planes with Normal.Y above 0.7 count as ground; walls and steep slopes do not.
            if (plane.Normal.Y > 0.7f)
            {
                Actor.IsGround = true;
            }
            
            float d = Vector3.Dot(Actor.Velocity, plane.Normal);
            // The whole normal component is removed, so the Iwao stops against a surface without
            // bouncing.
            Actor.Velocity -= plane.Normal * d * 1.0f;

            if (Actor.CharaAI != null)
            {
                Actor.CharaAI.hit_plane(plane);
            }
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        public override bool hit_missile(Missile m)
        {
            LaSys.ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            effect.AddParticle(m.Position, Vector3.Zero);
            switch (Actor.AvatarID)
            {
                case 0:
                case 1:
                    dead_flag();
                    break;
            }
            return true;
        }

        public override void dead()
        {
            Actor.ActiveAction = Actor.ActionControl.get_action(EActionID.Stand);
            Actor.CurrentPosZ = 1;

            Vector3 vel = Vector3.Zero;
            vel.Y = 30.0f;
            vel.Z = -10.0f;
            Actor.Velocity = vel;
            m_action = 2;
            m_removeCount = 0;
            m_time = 0.0f;
            // HP is set to 0 here as well as in the state change.
            Actor.HP = 0;
        }


        /// <summary>
        /// Unlike Dango, there is no layer or attacker check: a hit on any layer is accepted.
        /// </summary>
        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            switch (Actor.AvatarID)
            {
                case 0:
                case 1:
                    GameSound.PlayCue(SoundTrack.BrakeEnemy01);
                    dead_flag();
                    break;
            }
            return true;
        }

        public override bool isAttack()
        {
            return m_isAttack;
        }

        public override bool IsEnemy { get { return true; } }
        public override int SCORE { get { return 500; } }
        public override int HasCoinNum
        { 
            get 
            {
                // Five equally likely results: 10, 5, 1, 5 or 3 coins, so 5 comes up 40% of the
                // time; the average is 4.8.
                int r = LaSys.LaGraphic.random.Next(5);
                switch (r)
                {
                    case 0: return 10;
                    case 1: return 5;
                    case 2: return 1;
                    case 3: return 5;
                    case 4: return 3;
                }
                return 0; 
            } 
        }

    }
}
