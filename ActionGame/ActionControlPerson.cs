/*
 * Drives a player-style actor each frame. Buffered pad input picks the next action through
 * shift_check, and update_turn rotates the root bone toward the facing held in m_turnDir.
 * hit_plane and hit_plane_actor settle contacts with stage and actor planes, then hand position
 * correction to hit_plane_move_pos_hard or hit_plane_move_pos_smooth. init_after must run first:
 * it resets velocities and ground state, picks the opponent that get_target_dir compares against,
 * and sets the starting facing. Damage, or being hit from above by a rock pot or an Iwao actor,
 * goes through dead_flag to dead, and attack_hit and yarare both clear Temporary stage cells and
 * CreateRenga particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LaSys.Graphics;
using LaSys;
using LaSys.ModelEffect;

namespace ActionGame
{
    public partial class ActionControlPerson : ActionControl
    {
        public float NoMoveTime { get { return m_noMoveTime; } }
        public const float MAX_JUMP_SPEED_UP = 28.0f;
        public const float MAX_ROLL_SPEED_UP = 20.0f;
        public const float MAX_JUMP_SPEED_DOWN = 100.0f;
        /// <summary>
        /// Floor applied to VelocityY on every floor contact in hit_plane and hit_plane_actor:
        /// Math.Max(-40, -10) gives -10, so a landing never keeps more than 10 units of downward
        /// speed.
        /// </summary>
        public const float NORMAL_SPEED_DOWN = -10f;
        public const float JUMP_POWER = 60.0f;
        public const float JUMP2_POWER = 50.0f;

        public const float MAX_DASH_SPEED = 20.0f;    //15 -> 20
        public const float MAX_AIR_SPEED = 20.0f;    //15 -> 20
        public const float ACCEL_POWER = 300.0f;
        public const float AIR_ACCEL_POWER = 300.0f;
        public const float STAND_ATT_POWER = 300.0f;
        public const float JUMP_ATT_POWER = 80.0f;





        public const float GRAVITY_ACCEL = 120f;
        protected const float NO_SOUND_TIME = 1.0f;

        public float m_knockBackTime;
        const int m_groundHitTarget = 62;
        protected float m_noMoveTime = 10.0f;
        /// <summary>
        /// Reset to 0 by both attack_hit and yarare.
        /// </summary>
        protected float m_createBlockFrame = -1.0f;
        protected Vector3 m_createBlockPos = Vector3.Zero;
        /// <summary>
        /// Stage position that yarare checks for a Temporary cell and clears, together with
        /// CreateRenga particles within 2.5 units of it.
        /// </summary>
        protected Vector3 m_createdPos = Vector3.Zero;


        TrackEffect.Node[] m_trackEff = new TrackEffect.Node[120];

        public Vector3 m_knockBackVel = Vector3.Zero;
        Plane m_hitPlane = new Plane();
        ColiRaySphere m_coliRay = new ColiRaySphere();
        float[] modifyValue = {
	        0,0,
	        8,1,
	        16,1,
	        24,0,
        };


        /// <summary>
        /// Opponent chosen by set_vs_target; while it is null, get_target_dir returns 0.
        /// </summary>
        protected Actor m_vsTarget = null;
        protected float m_time = 0.0f;

        protected bool m_isCreatableBlock = false;
        public Vector3 CreateBlockPos { get { return m_createBlockPos; } }
        public bool IsCreatableBlock { get { return m_isCreatableBlock; } }

        protected float m_flarePower = 0f;
        public float FlarePower { get { return m_flarePower; } }

        protected int m_groundFrame = 0;
        protected int m_airFrame = 0;

        protected int m_jumpNum = 0;


        /// <summary>
        /// Facing: 1 turns the root bone toward -90 degrees, -1 toward +90, and 0 leaves it alone.
        /// init_after derives it from the skeleton, turn negates it, and update_turn sets it to 0
        /// while turning is disabled.
        /// </summary>
        protected int m_turnDir = 0;
        public int TurnDir { get { return m_turnDir; } set { m_turnDir = value; } }
        protected float m_turnDirRatio;
        public float TurnDirRatio { get { return m_turnDirRatio; } }

        protected bool m_decideHoming = false;
        protected int m_runningFrame = 0;
        protected bool m_notCreateStone = false;

        /// <summary>
        /// Handed to the red death event as its enemy; set by yarare and by hit_plane_actor before
        /// the actor dies.
        /// </summary>
        Actor m_attackerActor;
        public Actor AttackerActor { get { return m_attackerActor; } set { m_attackerActor = value; } }

        ActorCollision m_checkCol = new ActorCollision();
        /*
          * コントロール
          */
        private bool is_jump_command(int bufFrame)
        {
            // Only buffer lengths 8 and 3 are recognized, and any other value returns false. With
            // 8, a held stick-up counts as well as an X press in the buffer; with 3, both checks
            // are fresh presses, still over an 8-frame buffer.
            if (bufFrame == 8)
            {
                if (is_hold(InputKey.LeftThumbstickUp) || is_press_buf(InputKey.X, bufFrame))
                {
                    return true;
                }
            }
            else if (bufFrame == 3)
            {
                if (is_press_left_stick_buf(InputKey.LeftThumbstickUp, 8) || is_press_buf(InputKey.X, 8))
                {
                    return true;
                }
            }
            return false;
        }
        private bool is_release_jump_command()
        {
            // True only when neither stick-up nor X is held at this frame.
            if (!is_hold(InputKey.LeftThumbstickUp) && !is_hold(InputKey.X))
            {
                return true;
            }
            return false;
        }

        public bool is_press_attack_command(int bufFrame)
        {
            // Counts A as pressed if it was pressed within the last bufFrame buffered frames;
            // shift_check asks with 16.
            if (is_press_buf(InputKey.A, bufFrame))
            {
                return true;
            }
            return false;
        }

        public bool is_hold_attack_command()
        {
            if (is_hold(InputKey.A))
            {
                return true;
            }
            return false;
        }

        /*本番用*/
        public bool is_just_release_attack_command()
        {
            // shift_check reaches this only when A was neither pressed within 16 frames nor held.
            if (is_just_release(InputKey.A))
            {
                return true;
            }
            return false;
        }

        protected bool IsBoss;
        protected ShapeWeight m_shapeWeight;
        /// <summary>
        /// Puts the actor in a fresh standing state: zero velocities, grounded, CurrentPosZ 2, HP
        /// 6, Stand entered without blending and Z flattened to 0. The opponent and facing are set
        /// last.
        /// </summary>
        public override void init_after()
        {
            // Hammer blend setup: line-symmetry interpolation, and the second weight is zeroed only
            // when at least two weights exist.
            var modelEchp = Actor.AttachContext.find_model("hand/hammer00");
            if (modelEchp != null)
            {
                m_shapeWeight = modelEchp.ShapeWeight;
            }
            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                if (m_shapeWeight.m_weight.Count > 1)
                {
                    m_shapeWeight.m_weight[1].Value = 0f;
                }
            }

            Actor.HitBlockFlag = 126;

            Actor.IsHaraMove = false;
            Actor.DamageCount = 0;
            Actor.IsGround = true;
            Actor.CurrentPosZ = 2;

            Actor.GroundVelocity = Vector3.Zero;
            Actor.Velocity = Vector3.Zero;
            this.m_knockBackVel = Vector3.Zero;

            // The scaling matrix and frame-0 skeleton pose are computed before
            // Actor.Collision.start, which takes the current position and matrix.
            Actor.Skeleton.calc_char_scaling_matrix();
            Actor.Skeleton.calc_skeleton(0);
            Actor.Collision.start(Actor.Position, Actor.Matrix);
            Actor.HP = 6;

            // Blend state is cleared first, so Stand is entered with no blend from the previous
            // motion.
            Actor.reset_blend_motion();
            Actor.shift_no_blend(get_action(EActionID.Stand));
            Vector3 new_pos = Actor.Position;
            // Only Z is reset; this controller works in the X-Y plane, and hit_plane likewise
            // zeroes Z of its push direction.
            new_pos.Z = 0f;
            Actor.Position = new_pos;

            // The opponent is picked after the reset; get_target_dir and the getup choice in
            // shift_check depend on it.
            set_vs_target();

            clear_input();

            // Positive scaled X gives 1; zero or negative gives -1.
            m_turnDir = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1 : -1;
        }



        /*
         * set bullet target
         */
        public void set_vs_target()
        {
            // Every actor is checked and a later match overwrites an earlier one, so the last
            // match in Scene.Actors wins; with no match, m_vsTarget keeps what it held before. A
            // Player takes only an Enemy or Rival named "boss0", an Enemy or Rival takes a Player,
            // and other groups take nothing.
            foreach (Actor v in Actor.Scene.Actors)
            {
                switch (Actor.Group)
                {
                    case Actor.EGroup.Player:
                        if (v.Group == Actor.EGroup.Enemy || v.Group == Actor.EGroup.Rival)
                        {
                            if (v.Name == "boss0")
                                m_vsTarget = v;
                        }
                        break;
                    case Actor.EGroup.Enemy:
                    case Actor.EGroup.Rival:
                        if (v.Group == Actor.EGroup.Player)
                        {
                            m_vsTarget = v;
                        }
                        break;
                }
            }
        }

        /*
         * vsがプレイヤーから見てどちら側にいるか
         * 右ならば1 左なら-1
         */
        public int get_target_dir()
        {
            // Equal X counts as left: player at X 3 with the target at X 5 gives 1, and both at X
            // 5 gives -1.
            if (m_vsTarget != null)
            {
                if (Actor.Position.X < m_vsTarget.Position.X)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Each loop sets Actor.DecideShift for every matching entry, so the last assignment wins.
        /// Later entries beat earlier ones within a loop, and later loops beat earlier ones, so
        /// attack input has the highest priority and grounding or air shifts the lowest. Only
        /// grounding shifts are tried on the ground, and only air shifts in the air.
        /// </summary>
        public void shift_check(float prevFrame, float curFrame)
        {
            if (Actor.IsGround)
            {
                foreach (var s in ActiveAction.ShiftParams)
                {
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_GROUNDING &&
                        s.check( prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
            }
            else 
            {
                foreach (var s in ActiveAction.ShiftParams)
                {
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_AIR &&
                        s.check(prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
            }
            int target_dir;
            foreach (var s in ActiveAction.ShiftParams)
            {
                // Facing the opponent, or having none, uses AC_GETUP; otherwise AC_GETUP_180 is
                // used. Facing 1 with the target to the left (-1) picks the 180 version.
                target_dir = get_target_dir();
                if (target_dir == m_turnDir || target_dir == 0)
                {
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_GETUP &&
                        s.check(prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
                else
                {
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_GETUP_180 &&
                        s.check(prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
            }
            foreach (var s in ActiveAction.ShiftParams)
            {
                // Down and up commands need the stick held in that direction at this frame, on top
                // of the entry's own frame check.
                if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_D &&
                    s.check(prevFrame, curFrame) &&
                    is_hold(InputKey.LeftThumbstickDown))
                {
                    Actor.DecideShift = s;
                }
                else if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_U &&
                    s.check(prevFrame, curFrame) &&
                    is_hold(InputKey.LeftThumbstickUp))
                {
                    Actor.DecideShift = s;
                }
            }
            // The three attack branches are exclusive: a press within 16 frames wins over a hold,
            // and a hold wins over a just-released A.
            if (is_press_attack_command(16))
            {
                foreach (var s in ActiveAction.ShiftParams)
                {
                    // The down variant needs the stick held down; otherwise the plain AC_COM_2
                    // entry can match.
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_2_D &&
                        s.check(prevFrame, curFrame) &&
                        is_hold(InputKey.LeftThumbstickDown))
                    {
                        Actor.DecideShift = s;
                    }
                    else if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_2 &&
                        s.check(prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
            }

            else if (is_hold_attack_command())
            {
                foreach (var s in ActiveAction.ShiftParams)
                {
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_HOLD_2 &&
                        s.check(prevFrame, curFrame))
                    {
                        Actor.DecideShift = s;
                    }
                }
            }
            else if (is_just_release_attack_command())
            {
                foreach (var s in ActiveAction.ShiftParams)
                {
                    // The up release variant stops the loop once matched, so a later
                    // AC_COM_RELEASE_2 cannot replace it, while an earlier one is overwritten.
                    if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_RELEASE_2_U &&
                        s.check(prevFrame, curFrame) &&
                        is_hold(InputKey.LeftThumbstickUp)
                        )
                    {
                        Actor.DecideShift = s;
                        break;
                    }
                    else if (s.Action.ActionCommand == ACTION_COMMAND.AC_COM_RELEASE_2 &&
                        s.check(prevFrame, curFrame)
                        )
                    {
                        Actor.DecideShift = s;
                    }
                }
            }
        }

        public void update_turn(float elapsed)
        {
            if (!Actor.ActiveAction.check_flag(ActionFlag.TURN_DISABLE))
            {
                // The base rate is 600 degrees per second (10 per frame at 60 fps). Airborne
                // during a cancelable action it drops to 300, and grounded during a non-cancelable
                // action it rises to 1200. Example: elapsed 1/60 gives v 10, so a full turn from
                // +90 to -90 takes 18 frames.
                float v = elapsed * (60.0f * 10.0f);
                if (Actor.ActiveAction.IsCancelEnable)
                {
                    if (!Actor.IsGround)
                    {
                        v = elapsed * (60.0f * 5.0f);
                    }
                }
                else
                {
                    if (Actor.IsGround)
                    {
                        v = elapsed * (60.0f * 20.0f);
                    }
                }
                // Rotation Y moves toward -90 for facing 1 and toward +90 for facing -1 and is
                // clamped there; facing 0 leaves it unchanged.
                switch (m_turnDir)
                {
                    case 1:
                        Skeleton.RootTransformObj.m_rot.Y = (float)Math.Max(-90.0, Skeleton.RootTransformObj.m_rot.Y - v);
                        break;
                    case -1:
                        Skeleton.RootTransformObj.m_rot.Y = (float)Math.Min(90.0, Skeleton.RootTransformObj.m_rot.Y + v);
                        break;
                }
            }
            else
            {
                // While turning is disabled the facing is cleared to 0, so no rotation happens
                // until m_turnDir is set again.
                m_turnDir = 0;
            }
        }

        public override void turn()
        {
            // A TURN_180 action flips the facing; a facing of 0 stays 0.
            if (Actor.ActiveAction.check_flag(ActionFlag.TURN_180))
            {
                m_turnDir = -m_turnDir;
            }
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // Delegates the whole frame to update_first with the same frame range and elapsed
            // time.
            update_first(prevFrame, curFrame, elapsed);
        }
        /*
         * とりあえずターゲットのステータス的なのを引数にしてるけど
         * 平面にめりこんだときに相手に新しく平面を作ってめり込みをもとにもどしている
         */
        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            // The velocity component along the normal is taken before anything below changes the
            // velocity, and is reused for the wall and ceiling responses.
            float dp = Vector3.Dot(Actor.Velocity, plane.Normal);

            // A floor contact needs a normal above 0.8 upward and the actor moving down relative
            // to the plane, so rising faster than a moving platform does not ground the actor.
            if (plane.Normal.Y > 0.8f && Actor.VelocityY < planeVel.Y)
            {
                Actor.IsGround = true;
                // While the action's HIT flag is on at this frame, the platform's velocity is not
                // inherited.
                if (Actor.ActiveAction.check((int)(FlagCommand.HIT), Actor.Frame))
                {
                    Actor.GroundVelocity = Vector3.Zero;
                }
                else
                {
                    Actor.GroundVelocity = planeVel;
                }
                // Near-flat floors snap to exact Up, and D is recomputed so the plane still passes
                // through hitPos.
                if (plane.Normal.Y > 0.98f)
                {
                    plane.Normal = Vector3.Up;
                    plane.D = -Vector3.Dot(hitPos, plane.Normal);
                }

                //jump系は地面に着き始めたら着地モーションにする
                bool land = true;
                // The ADVANCE_FRAME event marks the landing part of the motion. Within one frame
                // before its start, the motion jumps to that start; earlier than that, the actor
                // stays airborne.
                FrameEvent fe = Actor.ActiveAction.get_frame_event(FrameEventType.ADVANCE_FRAME);
                if (fe != null)
                {
                    float f = 1.0f;
                    if (Actor.Frame < fe.m_start)
                    {
                        if (Actor.Frame + f > fe.m_start)
                        {
                            Actor.Frame = fe.m_start;
                        }
                        else
                        {
                            Actor.IsGround = false;
                            // land is true on every path, so the fall speed cap below runs for
                            // every floor contact, whether or not the actor stays grounded.
                            land = true;
                        }
                    }
                }
                if (land)
                {
                    // Example: VelocityY -40 becomes -10, while +5 is kept.
                    Actor.VelocityY = Math.Max(Actor.VelocityY, NORMAL_SPEED_DOWN);
                }
            }
            // Near-vertical walls remove the velocity component into the wall: normal (1,0,0) with
            // velocity (-15,3,0) gives dp -15 and leaves (0,3,0).
            if (Math.Abs(plane.Normal.X) > 0.95f)
            {
                Actor.Velocity -= plane.Normal * dp;
            }
            //真上にいったらジャンプをキャンセルして重力で下がっていくようにする　
            //真上じゃないと壁にぶつかったりして上に押し上げられる


            Vector3 pushDir = targetPos - (Actor.Position + Vector3.Up * 5.2f);
            pushDir.Z = 0;
            pushDir.X /= 2.2f;
            pushDir.Y /= 5.2f;
            pushDir.Normalize();
            if (Math.Abs(pushDir.X) < Math.Abs(pushDir.Y))
            {
                float outSide = 5.2f / Math.Abs(pushDir.Y);
                pushDir *= outSide;
            }
            else
            {
                float outSide = 2.2f / Math.Abs(pushDir.X);
                pushDir *= outSide;
            }

            // Y under about 3.2 means a side contact and drops Y. Otherwise X under 1.7 means a
            // top or bottom contact and drops X; otherwise it is a corner, and both axes are
            // pulled toward zero by those margins. Example: normalized (0.6,0.8) scales to
            // (3.9,5.2), a corner, and becomes (2.2,2.0).
            if (Math.Abs(pushDir.Y) < 3.1999998f)
            {
                pushDir.Y = 0;
            }
            else if (Math.Abs(pushDir.X) < 2f - 0.3f)
            {
                pushDir.X = 0;
            }
            else
            {
                if (pushDir.X > 0)
                {
                    pushDir.X = pushDir.X - (2f - 0.3f);
                }
                else
                {
                    pushDir.X = pushDir.X + (2f - 0.3f);
                }
                if (pushDir.Y > 0)
                {
                    pushDir.Y = pushDir.Y - 3.1999998f;
                }
                else
                {
                    pushDir.Y = pushDir.Y + 3.1999998f;
                }
            }
            // Negated, the direction points from the target toward the actor and replaces the
            // normal only if it does not oppose the current one. A mostly sideways result (|X|
            // over 0.5) is made purely horizontal, and D is recomputed through hitPos.
            if (pushDir.Length() > 0.00001f)
            {
                pushDir = -pushDir;
                pushDir.Normalize();
                if (Vector3.Dot(plane.Normal, pushDir) >= 0)
                {
                    if (Math.Abs(pushDir.X) > 0.5f)
                    {
                        pushDir.Y = 0;
                        pushDir.Normalize();
                    }

                    plane.Normal = pushDir;
                    plane.D = -Vector3.Dot(hitPos, plane.Normal);
                }
            }
            // A ceiling hit while rising faster than 10, and not during a throw, checks the cell
            // 12 units above on layer 2. A Block cell there is broken.
            if (!(ActiveAction.check((int)(ACTION_COMMAND.AC_COM_THROW))) && plane.Normal.Y < -0.5f)
            {
                // Rising means either the actor's own velocity or its ground velocity is above 10
                // upward.
                if (Actor.VelocityY > 10f || Actor.GroundVelocity.Y > 10f)
                {
                    Vector3 new_pos = Actor.Position;
                    new_pos.Y += 12f;
                    StageMapDrawable sm = Actor.Scene.StageMap;
                    // The grid starts half a cell before sm.Offset and indexes by truncation: with
                    // offset X 0 and cell width 4, X 9 gives column 2.
                    Vector3 offset = sm.Offset - sm.UnitSize * 0.5f;
                    int type = (int)Block.ID.Block;
                    int height = 2;
                    int mapX = (int)((new_pos.X - offset.X) / sm.UnitSize.X);
                    int mapY = (int)((new_pos.Y - offset.Y) / sm.UnitSize.Y);
                    bool hit = false;
                    // Bounds are checked before reading, so a position outside the map breaks
                    // nothing.
                    if (0 <= mapX && mapX < sm.CountX &&
                        0 <= mapY && mapY < sm.CountY &&
                        sm.get(mapX, mapY, height) == type)
                    {
                        hit = true;
                        event_break_block(mapX, mapY, height, type, true);
                    }
                    // Outside Jump2, only a broken block halves the upward speed: velocity Y 20
                    // under normal (0,-1,0) gives dp -20 and leaves 10. In Jump2, a near-flat
                    // ceiling removes 10 percent whether or not a block broke.
                    if (Actor.ActiveAction.Name != "Jump2")
                    {
                        if (hit)
                        {
                            Actor.Velocity -= plane.Normal * dp * 0.5f;
                        }
                    }
                    else
                    {
                        if (plane.Normal.Y < -0.98f)
                        {
                            Actor.Velocity -= plane.Normal * dp * 0.1f;
                        }
                    }
                }
            }
            // Only the smooth branch uses these values. Since it runs for |Normal.Y| up to 0.5, it
            // gets 1 and 0.2, except at exactly 0.5, where it keeps 0.4 and 0.3.
            float bDist = 1f - 0.6f; // ☆修正値
            float bPower = 1f - 0.7f;	// ☆修正値
            if (plane.Normal.Y < 0.5f)
            {
                bDist = 1f;	  // ☆修正値
                bPower = 0.2f;  //  ☆修正値
            }
            // Floors and ceilings get the hard correction; walls and steep slopes go through the
            // smooth path.
            if (Math.Abs(plane.Normal.Y) > 0.5f)
            {
                hit_plane_move_pos_hard(plane, coliRay, elapsed, planeVel);
            }
            else
            {
                hit_plane_move_pos_smooth(plane, coliRay, elapsed, planeVel, bDist, bPower);
            }
        }

        //Actorにあたった時の挙動　下の面ならくらうしその他だと押し合いになる
        public override void hit_plane_actor(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Actor target)
        {
            float dp = Vector3.Dot(Actor.Velocity, plane.Normal);

            // Unlike hit_plane, the floor threshold here is 0.5 and the HIT flag is ignored, so
            // the other actor's velocity is always inherited; no push direction or block check
            // follows.
            if (plane.Normal.Y > 0.5f && Actor.VelocityY < planeVel.Y)
            {
                Actor.IsGround = true;
                Actor.GroundVelocity = planeVel;
                if (plane.Normal.Y > 0.98f)
                {
                    plane.Normal = Vector3.Up;
                    plane.D = -Vector3.Dot(hitPos, plane.Normal);
                }

                //jump系は地面に着き始めたら着地モーションにする
                bool land = true;
                FrameEvent fe = Actor.ActiveAction.get_frame_event(FrameEventType.ADVANCE_FRAME);
                if (fe != null)
                {
                    float f = 1.0f;
                    if (Actor.Frame < fe.m_start)
                    {
                        if (Actor.Frame + f > fe.m_start)
                        {
                            Actor.Frame = fe.m_start;
                        }
                        else
                        {
                            Actor.IsGround = false;
                            land = true;
                        }
                    }
                }
                if (land)
                {
                    Actor.VelocityY = Math.Max(Actor.VelocityY, NORMAL_SPEED_DOWN);
                }
            }
            else if (plane.Normal.Y < -0.5f)
            {
                //Actorにあたった時の下向きの面→くらう
                if (target.ActionControl is ActionControlPot)
                {
                    // A rock pot kills this actor and is recorded as the attacker; any other pot
                    // type is destroyed instead.
                    ActionControlPot.ObjectType objType = (target.ActionControl as ActionControlPot).ObjType;
                    if (objType == ActionControlPot.ObjectType.Rock)
                    {
                        //相手が岩ならくらう
                        this.AttackerActor = target;
                        dead_flag();
                    }
                    else
                    {
                        (target.ActionControl as ActionControlPot).dead_flag();
                    }
                }
                // An Iwao actor above always kills this actor.
                if (target.ActionControl is ActionControlIwao)
                {
                    this.AttackerActor = target;
                    dead_flag();
                }
                // Contacts from above return without position correction, so the two actors are
                // not pushed apart.
                return;
            }

            // Floor and side contacts get the hard correction.
            hit_plane_move_pos_hard(plane, coliRay, elapsed, planeVel);
        }

        public override void attack_hit(Actor yarareActor)
        {
            // Every Temporary cell on the whole map is cleared, not just the last created one.
            m_notCreateStone = true;
            // The CreateRenga effect is cleared entirely, matching the map-wide clear below.
            ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
            if (node != null)
            {
                node.Clear();
            }
            StageMapDrawable sm = Actor.Scene.StageMap;
            // Map is scanned as a flat array, so every stored cell is checked.
            int count = sm.Map.Length;
            for (int i = 0; i < count; i++)
            {
                if (sm.Map[i] == (int)Block.ID.Temporary)
                {
                    sm.Map[i] = (int)Block.ID.Air;
                }
            }
            m_createBlockFrame = 0f;
        }

        /// <summary>
        /// Reacquires the hammer morph after an avatar change, with the same setup as init_after.
        /// If the new model has no hammer, the previous m_shapeWeight keeps its settings.
        /// </summary>
        public override void event_avatar_change()
        {
            var modelEchp = Actor.AttachContext.find_model("hand/hammer00");
            if (modelEchp != null)
            {
                m_shapeWeight = modelEchp.ShapeWeight;
            }
            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                if (m_shapeWeight.m_weight.Count > 1)
                {
                    m_shapeWeight.m_weight[1].Value = 0f;
                }
            }
        }

        /// <summary>
        /// force is ignored; every call goes straight to dead.
        /// </summary>
        public override void dead_flag(bool force)
        {
            dead();
        }
        public override void dead()
        {
            Scene scene = Actor.Scene;
            // Only the scene's player reacts. The Red avatar starts the red death event with the
            // attacker, and the other avatars start the normal one and set HP to 0. The IsActive
            // checks stop repeated calls from restarting an event.
            if (Actor == scene.PlayerActor)
            {
                if (Actor.AvatarID == (int)EPlayerAvatarID.Red)
                {
                    if (!scene.m_sceneEventRedDead.IsActive)
                    {
                        scene.m_sceneEventRedDead.EnemyActor = AttackerActor;
                        scene.m_sceneEventRedDead.start();
                    }
                }
                else
                {
                    if (!scene.m_sceneEventDead.IsActive)
                    {
                        scene.m_sceneEventDead.IsFall = false;
                        scene.m_sceneEventDead.start();
                        Actor.HP = 0;
                    }
                }
            }
        }

        public override bool yarare(Actor attacker,
                                                        Vector3 hitPoint,
                                                        AttackInfo attackInfo)
        {
            // DamageCount 120 is set on every hit, before the HP check.
            Actor.DamageCount = 120;

            //-岩作成ピッケル雲を消す
            {
                StageMapDrawable sm = Actor.Scene.StageMap;
                // Only a Temporary cell at the last created position is cleared.
                if (sm.get(m_createdPos) == (int)Block.ID.Temporary)
                {
                    sm.set(m_createdPos, (int)Block.ID.Air);
                }
            }
            // Block creation restarts from 0 whether or not the hit kills.
            m_createBlockFrame = 0f;
            {
                ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
                if (node != null)
                {
                    // Only particles within 2.5 units of the last created position are removed,
                    // unlike the full clear in attack_hit.
                    node.ClearSphere(m_createdPos, 2.5f);
                }
            }

            // Any hit while HP is above 0 is fatal: the attacker is recorded, dead_flag runs and
            // true is returned. With HP at 0 or below, nothing more happens and false is returned.
            if (Actor.HP > 0)
            {
                AttackerActor = attacker;
                dead_flag();
                return true;
            }
            return false;
        }

        public override void osiai(Actor target, Plane plane, float elapsed, float umariLen)
        {
            // Half the overlap goes into OsiaiMove, pushing along the sign of the normal's X; a
            // normal X of 0 pushes left. Example: overlap 3 gives 1.5. Each call overwrites the
            // previous value instead of adding to it.
            float vel = umariLen * 0.5f;
            if (plane.Normal.X > 0)
            {
                Actor.OsiaiMove = Vector3.Right * vel;
            }
            else
            {
                Actor.OsiaiMove = Vector3.Left * vel;
            }
        }
    }
}
