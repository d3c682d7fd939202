/*
 * Collects one actor's controller or keyboard input each frame into a current key array and a
 * 16-frame history, and answers press, hold, release and buffered-press queries from those arrays.
 * A frame's input must run in order: start_input shifts the history and clears the current frame,
 * then input_etc, input_button or replay_input set keys, and only then are the queries meaningful.
 * init binds the actor and fills the action table that the virtual hooks and subclasses use. The
 * rest acts on the actor's stage map: it places, breaks and kicks grid blocks at layer 2 or the
 * actor's layer, and on death it spawns drops, score and effects.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LaSys;
using LaSys.Draw3D;
using LaSys.Device;
using LaSys.ModelEffect;

namespace ActionGame
{
    public abstract partial class ActionControl
    {
        /// <summary>
        /// Logical buttons that index m_curInput and each history row. Every member maps to one
        /// array slot from 0 up to Max.
        /// </summary>
        public enum InputKey
        {
            A = 0,
            // Pressed to close a menu: input_buf keeps it from counting as a new press in play
            None = A,
            /// <summary>
            /// None and ReservedClear share value 0 with A, so any read or write through them
            /// touches the A slot.
            /// </summary>
            ReservedClear = A,
            B,
            X,
            Y,
            Start,
            Back,
            LeftStick,
            RightStick,
            DPadLeft,
            DPadRight,
            DPadUp,
            DPadDown,
            LeftThumbstickLeft,
            LeftThumbstickRight,
            LeftThumbstickUp,
            LeftThumbstickDown,
            RightThumbstickLeft,
            RightThumbstickRight,
            RightThumbstickUp,
            RightThumbstickDown,
            /// <summary>
            /// Max is the key count (20) and the length of every input array, not a real key.
            /// </summary>
            Max
        }

        /// <summary>
        /// Slots of m_actions; init fills each one from the actor by name.
        /// </summary>
        public enum EActionID
        {
            Stand = 0,
            Jump = 1,
            Run = 2,
            LookUp = 3,
            Crouch = 4,
            UseWand = 5,
            UseWandAir = 6,
            Panch = 7,
            Sliding = 8,
            Win = 9,
            Dead = 10,
            Attack = 11,
            YrrF = 12,
            YrrB = 13,
            YrrAir = 14,
            /// <summary>
            /// Max is the action count (15) and the length of m_actions.
            /// </summary>
            Max
        }

        /// <summary>
        /// History depth: m_prevInput[0] holds last frame's keys and m_prevInput[i] holds the keys
        /// from i + 1 frames ago.
        /// </summary>
        private const int PREV_BUF_NUM = 16;
        /// <summary>
        /// A stick must be pushed past this length on both the previous and the current sample
        /// before its turn is added to the rotation totals.
        /// </summary>
        private const float STICK_ROT_MIN_VALUE = 0.9f;
        private Actor m_actor;
        /// <summary>
        /// Keys held in the frame now being collected; start_input clears it, and the input methods
        /// only ever set entries to true.
        /// </summary>
        private bool[] m_curInput = new bool[(int)InputKey.Max];
        /// <summary>
        /// Rows are reused, never reallocated, after the constructor: start_input rotates them as a
        /// ring.
        /// </summary>
        private bool[][] m_prevInput = new bool[PREV_BUF_NUM][];
        private Vector2 m_stickL = Vector2.Zero;
        private Vector2 m_stickR = Vector2.Zero;
        /// <summary>
        /// Running sums of stick turning built by input_etc; they only grow or shrink through
        /// dif_angle results or through the public setters, which callers use to reset them.
        /// </summary>
        private float m_stickLRot = 0.0f;
        private float m_stickRRot = 0.0f;
        /// <summary>
        /// Indexed by EActionID; stays all null until init runs.
        /// </summary>
        private ActionNode[] m_actions = new ActionNode[(int)EActionID.Max];

        /// <summary>
        /// Allocates one history row per slot so start_input and every query can index any row
        /// without null checks.
        /// </summary>
        public ActionControl()
        {
            for (int i = 0; i < PREV_BUF_NUM; i++)
            {
                m_prevInput[i] = new bool[(int)InputKey.Max];
            }
        }
        public virtual void update_action(float prevFrame, float curFrame, float elapsed) { }
        public Actor Actor { set { m_actor = value; } get { return m_actor; } }
        /// <summary>
        /// Reads and writes go straight to the actor, so it throws before Actor or init has set
        /// m_actor.
        /// </summary>
        public ActionNode ActiveAction { set { m_actor.ActiveAction = value; } get { return m_actor.ActiveAction; } }
        public GamePadControl GamePad { get { return m_actor.GamePad; } }
        public Vector2 StickL { get { return m_stickL; } }
        public Vector2 StickR { get { return m_stickR; } }
        public float StickLRot { get { return m_stickLRot; } set { m_stickLRot = value; } }
        public float StickRRot { get { return m_stickRRot; } set { m_stickRRot = value; } }

        /// <summary>
        /// Call once at the start of each frame, before any key is set. Worked case: after the
        /// call, last frame's current keys sit in row 0, the old row 0 sits in row 1, and the
        /// oldest row (15) has been recycled.
        /// </summary>
        public void start_input()
        {
            // Keeps the oldest row so it can be reused as the new row 0 once the others move down
            // one step.
            bool[] temp = m_prevInput[PREV_BUF_NUM - 1];
            for (int i = 0; i < PREV_BUF_NUM - 1; i++)
            {
                m_prevInput[PREV_BUF_NUM - i - 1] = m_prevInput[PREV_BUF_NUM - i - 2];
            }
            // The loop copied row 14 into 15 down to row 0 into 1, so both 0 and 1 point at the
            // same array until this reassignment.
            m_prevInput[0] = temp;
            // Copies rather than swaps so m_curInput keeps its identity while it is cleared for
            // the new frame.
            for (int i = 0; i < (int)InputKey.Max; i++)
            {
                m_prevInput[0][i] = m_curInput[i];
                m_curInput[i] = false;
            }
        }

        /// <summary>
        /// Only the newest history row is cleared, so is_press_buf can still find edges in rows 1
        /// and older after this call.
        /// </summary>
        public void clear_input()
        {
            for (int i = 0; i < (int)InputKey.Max; i++)
            {
                m_prevInput[0][i] = false;
                m_curInput[i] = false;
            }
        }

        /// <summary>
        /// Marks the key held in every history row and in the current frame. is_press then fails
        /// because row 0 is set, and is_press_buf finds no up-edge in the window, so a key held
        /// across this call only counts again after it is released for at least one frame.
        /// </summary>
        public void input_buf(InputKey k)
        {
            for (int i = 0; i < PREV_BUF_NUM; i++)
            {
                m_prevInput[i][(int)k] = true;
            }
            m_curInput[(int)k] = true;
        }

        /// <summary>
        /// Sets the key for this frame only; it reads as a press if row 0 did not hold it.
        /// </summary>
        public void input_button(InputKey key)
        {
            m_curInput[(int)key] = true;
        }

        /// <summary>
        /// Reads one recorded frame from a flat array of four floats per frame: left stick X, left
        /// stick Y, A and X. A flag counts as held when its value is above 0.5.
        /// </summary>
        public void replay_input(float[] buf, int useIndex)
        {
            // An index past the recorded data leaves the frame's input untouched, so all keys stay
            // released after start_input.
            if (4 * useIndex < buf.Length)
            {
                m_stickL.X = buf[4 * useIndex];
                m_stickL.Y = buf[4 * useIndex + 1];
                // Worked case: values 1.0 and 0.3 set A held and X released.
                m_curInput[(int)InputKey.A] = buf[4 * useIndex + 2] > 0.5f ? true : false;
                m_curInput[(int)InputKey.X] = buf[4 * useIndex + 3] > 0.5f ? true : false;

                // Rebuilds the four left-stick direction keys from the recorded stick, using the
                // shared dead zone on each axis; a diagonal past the dead zone sets two keys at
                // once.
                float deadZone = LaSys.Device.GamePadControlList.DeadZone;
                m_curInput[(int)InputKey.LeftThumbstickUp] = m_stickL.Y > deadZone;
                m_curInput[(int)InputKey.LeftThumbstickDown] = m_stickL.Y < -deadZone;
                m_curInput[(int)InputKey.LeftThumbstickRight] = m_stickL.X > deadZone;
                m_curInput[(int)InputKey.LeftThumbstickLeft] = m_stickL.X < -deadZone;
            }
        }

        /// <summary>
        /// Reads the actor's gamepad if it has one, otherwise a fixed keyboard mapping, and ORs
        /// every held button into the current frame.
        /// </summary>
        public void input_etc()
        {
            GamePadControl c = m_actor.GamePad;
            if (c != null)
            {
                // Samples from the previous call are kept so the rotation totals below can measure
                // how far each stick turned between calls.
                Vector2 prevStickL = m_stickL;
                Vector2 prevStickR = m_stickR;
                m_stickL = c.CurrentState.ThumbSticks.Left;
                m_stickR = c.CurrentState.ThumbSticks.Right;
                // Held state, not press state, is copied; press edges come later from comparing
                // m_curInput with the history.
                if (c.is_hold(Buttons.A))
                {
                    m_curInput[(int)InputKey.A] = true;
                }
                if (c.is_hold(Buttons.B))
                {
                    m_curInput[(int)InputKey.B] = true;
                }
                if (c.is_hold(Buttons.X))
                {
                    m_curInput[(int)InputKey.X] = true;
                }
                if (c.is_hold(Buttons.Y))
                {
                    m_curInput[(int)InputKey.Y] = true;
                }
                if (c.is_hold(Buttons.Start))
                {
                    m_curInput[(int)InputKey.Start] = true;
                }
                if (c.is_hold(Buttons.Back))
                {
                    m_curInput[(int)InputKey.Back] = true;
                }
                if (c.is_hold(Buttons.LeftStick))
                {
                    m_curInput[(int)InputKey.LeftStick] = true;
                }
                if (c.is_hold(Buttons.RightStick))
                {
                    m_curInput[(int)InputKey.RightStick] = true;
                }
                if (c.is_hold(Buttons.DPadLeft))
                {
                    m_curInput[(int)InputKey.DPadLeft] = true;
                }
                if (c.is_hold(Buttons.DPadRight))
                {
                    m_curInput[(int)InputKey.DPadRight] = true;
                }
                if (c.is_hold(Buttons.DPadUp))
                {
                    m_curInput[(int)InputKey.DPadUp] = true;
                }
                if (c.is_hold(Buttons.DPadDown))
                {
                    m_curInput[(int)InputKey.DPadDown] = true;
                }
                if (c.is_hold(Buttons.LeftThumbstickLeft))
                {
                    m_curInput[(int)InputKey.LeftThumbstickLeft] = true;
                }
                if (c.is_hold(Buttons.LeftThumbstickRight))
                {
                    m_curInput[(int)InputKey.LeftThumbstickRight] = true;
                }
                if (c.is_hold(Buttons.LeftThumbstickUp))
                {
                    m_curInput[(int)InputKey.LeftThumbstickUp] = true;
                }
                if (c.is_hold(Buttons.LeftThumbstickDown))
                {
                    m_curInput[(int)InputKey.LeftThumbstickDown] = true;
                }
                if (c.is_hold(Buttons.RightThumbstickLeft))
                {
                    m_curInput[(int)InputKey.RightThumbstickLeft] = true;
                }
                if (c.is_hold(Buttons.RightThumbstickRight))
                {
                    m_curInput[(int)InputKey.RightThumbstickRight] = true;
                }
                if (c.is_hold(Buttons.RightThumbstickUp))
                {
                    m_curInput[(int)InputKey.RightThumbstickUp] = true;
                }
                if (c.is_hold(Buttons.RightThumbstickDown))
                {
                    m_curInput[(int)InputKey.RightThumbstickDown] = true;
                }
                // Turning is only counted while the stick stays near its rim on both samples, so a
                // stick passing through the centre adds nothing.
                if (prevStickL.Length() > STICK_ROT_MIN_VALUE && m_stickL.Length() > STICK_ROT_MIN_VALUE)
                {
                    float fromAng = LaSys.Vector2Util.calc_angle(prevStickL);
                    float toAng = LaSys.Vector2Util.calc_angle(m_stickL);
                    // Adds the signed difference that dif_angle returns for the two stick angles
                    // to the left total.
                    m_stickLRot += LaSys.FloatUtil.dif_angle(fromAng, toAng);
                }
                if (prevStickR.Length() > STICK_ROT_MIN_VALUE && m_stickR.Length() > STICK_ROT_MIN_VALUE)
                {
                    float fromAng = LaSys.Vector2Util.calc_angle(prevStickR);
                    float toAng = LaSys.Vector2Util.calc_angle(m_stickR);
                    m_stickRRot += LaSys.FloatUtil.dif_angle(fromAng, toAng);
                }
            }
            else
            {
                // Keyboard mapping: Space is A, Z is X, X is Y and C is B.
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Space))
                {
                    m_curInput[(int)InputKey.A] = true;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Z))
                {
                    m_curInput[(int)InputKey.X] = true;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.X))
                {
                    m_curInput[(int)InputKey.Y] = true;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.C))
                {
                    m_curInput[(int)InputKey.B] = true;
                }
                // Each arrow also drives the left stick as a unit vector; when several arrows are
                // held the last test wins, so Down overrides Up, Up overrides Right and Right
                // overrides Left.
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Left))
                {
                    m_curInput[(int)InputKey.DPadLeft] = true;
                    m_stickL = -Vector2.UnitX;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Right))
                {
                    m_curInput[(int)InputKey.DPadRight] = true;
                    m_stickL = Vector2.UnitX;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Up))
                {
                    m_curInput[(int)InputKey.DPadUp] = true;
                    m_stickL = Vector2.UnitY;
                }
                if (LaSys.Device.KeyboardControl.is_hold(Keys.Down))
                {
                    m_curInput[(int)InputKey.DPadDown] = true;
                    m_stickL = -Vector2.UnitY;
                }
            }
        }

        /// <summary>
        /// True only on the first frame a key is held: held now and not held in row 0.
        /// </summary>
        public bool is_press(InputKey key)
        {
            return !m_prevInput[0][(int)key] && m_curInput[(int)key];
        }

        /// <summary>
        /// Like is_press, but also accepts a press that began up to useBuf frames ago. Worked case
        /// with useBuf 3: it checks rows 0 and 1, rows 1 and 2, and rows 2 and 3, so a key that
        /// went down three frames ago and is still held or already released still counts.
        /// </summary>
        public bool is_press_buf(InputKey key, int useBuf)
        {
            // useBuf is capped at 15 because the check reads row i + 1 and the last row is 15. A
            // value of zero or less skips the loop, so only the current-frame edge counts.
            if (useBuf >= PREV_BUF_NUM)
            {
                useBuf = PREV_BUF_NUM - 1;
            }
            bool isPress = !m_prevInput[0][(int)key] && m_curInput[(int)key];
            if (isPress)
            {
                return true;
            }
            if (useBuf > PREV_BUF_NUM - 1)
            {
                useBuf = PREV_BUF_NUM - 1;
            }
            // Finds an up-edge: held in row i, not held in the older row i + 1.
            for (int i = 0; i < useBuf; i++)
            {
                isPress = !m_prevInput[i + 1][(int)key] && m_prevInput[i][(int)key];
                if (isPress)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Press test for left-stick direction keys. A current press needs the stick to have been
        /// neutral in all four directions last frame, not just released in the asked direction.
        /// </summary>
        public bool is_press_left_stick_buf(InputKey key, int useBuf)
        {
            if (useBuf >= PREV_BUF_NUM)
            {
                useBuf = PREV_BUF_NUM - 1;
            }
            // Worked case: holding Left last frame and pushing Up now does not count here, because
            // the stick was not neutral.
            bool isPress = !m_prevInput[0][(int)InputKey.LeftThumbstickUp]
                && !m_prevInput[0][(int)InputKey.LeftThumbstickDown]
                && !m_prevInput[0][(int)InputKey.LeftThumbstickLeft]
                && !m_prevInput[0][(int)InputKey.LeftThumbstickRight]
                && m_curInput[(int)key];
            if (isPress)
            {
                return true;
            }
            if (useBuf > PREV_BUF_NUM - 1)
            {
                useBuf = PREV_BUF_NUM - 1;
            }
            // The buffered path needs at least one neutral frame among rows 1 to useBuf. The
            // up-edge search below need not be tied to that frame.
            bool isStickNutral = false;
            for (int i = 0; i < useBuf; i++)
            {
                if (!m_prevInput[i + 1][(int)InputKey.LeftThumbstickUp]
                    && !m_prevInput[i + 1][(int)InputKey.LeftThumbstickDown]
                    && !m_prevInput[i + 1][(int)InputKey.LeftThumbstickLeft]
                    && !m_prevInput[i + 1][(int)InputKey.LeftThumbstickRight])
                {
                    isStickNutral = true;
                    break;
                }
            }
            // Without a neutral frame in the window, a key that rolls from one direction straight
            // into another is never a buffered press.
            if (isStickNutral)
            {
                for (int i = 0; i < useBuf; i++)
                {
                    isPress = !m_prevInput[i + 1][(int)key] && m_prevInput[i][(int)key];
                    if (isPress)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool is_hold(InputKey key)
        {
            return m_curInput[(int)key];
        }

        /// <summary>
        /// True whenever the key is up this frame, whatever it was before; is_just_release is the
        /// edge version.
        /// </summary>
        public bool is_release(InputKey key)
        {
            return !m_curInput[(int)key];
        }

        /// <summary>
        /// True only on the first frame after release: up now, held in row 0.
        /// </summary>
        public bool is_just_release(InputKey key)
        {
            return !m_curInput[(int)key] && m_prevInput[0][(int)key];
        }

        public ActionNode get_action(EActionID id)
        {
            return m_actions[(int)id];
        }

        public Skeleton Skeleton { get { return m_actor.Skeleton; } }

        /// <summary>
        /// Order matters: m_actor must be set before ActiveAction is written, because that setter
        /// writes through to the actor.
        /// </summary>
        public void init(Actor actor)
        {
            m_actor = actor;
            // Each slot is filled from the actor by an action name, and the name is not always the
            // enum name, as Stand is read from "Kamae".
            m_actions[(int)EActionID.Stand] = actor.get_action("Kamae");
            m_actions[(int)EActionID.Jump] = actor.get_action("Jump");
            m_actions[(int)EActionID.Run] = actor.get_action("Run");
            m_actions[(int)EActionID.LookUp] = actor.get_action("LookUp");
            m_actions[(int)EActionID.Crouch] = actor.get_action("Crouch");
            m_actions[(int)EActionID.UseWand] = actor.get_action("UseWand");
            m_actions[(int)EActionID.UseWandAir] = actor.get_action("UseWandAir");
            m_actions[(int)EActionID.Panch] = actor.get_action("Panch");
            m_actions[(int)EActionID.Sliding] = actor.get_action("Sliding");
            m_actions[(int)EActionID.Win] = actor.get_action("Win");
            m_actions[(int)EActionID.Dead] = actor.get_action("Dead");
            m_actions[(int)EActionID.Attack] = actor.get_action("Attack");
            // YrrF and YrrB read the names "YrrHF" and "YrrHB".
            m_actions[(int)EActionID.YrrF] = actor.get_action("YrrHF");
            m_actions[(int)EActionID.YrrB] = actor.get_action("YrrHB");
            m_actions[(int)EActionID.YrrAir] = actor.get_action("YrrAir");
            // デフォルトのアクション
            ActiveAction = m_actions[(int)EActionID.Stand];

            // Subclass setup runs after the action table and the default action are in place, and
            // before the collision starts.
            init_after();
            // Collision starts from the actor's position and matrix at this moment, so any move
            // made in init_after is included.
            m_actor.Collision.start(m_actor.Position, m_actor.Matrix);
        }

        public virtual void init_after()
        {
        }

        public virtual void appear(Microsoft.Xna.Framework.Vector3 pos, Microsoft.Xna.Framework.Vector3 vel)
        {
        }

        public virtual void turn()
        {
        }

        public virtual void update_scene()
        {
        }

        /// <summary>
        /// Removes the part of the velocity that points along the plane normal and keeps the part
        /// along the plane. Worked case: velocity (5, -10, 0) against normal (0, 1, 0) gives d =
        /// -10, and the result is (5, 0, 0).
        /// </summary>
        public virtual void hit_plane(Microsoft.Xna.Framework.Plane plane, Microsoft.Xna.Framework.Vector3 hitPos
            , LaSys.ColiRaySphere coliRay, float elapsed, Microsoft.Xna.Framework.Vector3 planeVel, Microsoft.Xna.Framework.Vector3 targetPos)
        {
            // Assumes plane.Normal has unit length; a longer normal would remove more than the
            // normal component.
            float d = Vector3.Dot(this.Actor.Velocity, plane.Normal);
            this.Actor.Velocity -= plane.Normal * d;
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        /// <summary>
        /// A null target does nothing; otherwise the hit is handled as a plane hit using the
        /// target's position.
        /// </summary>
        public virtual void hit_plane_actor(Microsoft.Xna.Framework.Plane plane, Microsoft.Xna.Framework.Vector3 hitPos
            , LaSys.ColiRaySphere coliRay, float elapsed, Microsoft.Xna.Framework.Vector3 planeVel, Actor target)
        {
            if (target != null)
            {
                hit_plane(plane, hitPos, coliRay, elapsed, planeVel, target.Position);
            }
        }

        /// <summary>
        /// Plays the block-break sound and one BreakBlock particle at the missile position, and
        /// returns true.
        /// </summary>
        public virtual bool hit_missile(Missile m)
        {
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            ModelEffectNode modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            modelEffect.AddParticle(m.Position, Microsoft.Xna.Framework.Vector3.Zero);
            return true;
        }

        public virtual bool isAttack()
        {
            return false;
        }

        /// <summary>
        /// Converts a world position to a grid cell, and changes that cell only if it currently
        /// holds a Temporary block.
        /// </summary>
        public void create_block(Microsoft.Xna.Framework.Vector3 pos)
        {
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            int posX, posY, posZ;
            // get_position returns the cell indices through out parameters.
            stageMap.get_position(pos, out posX, out posY, out posZ);
            int hitID = stageMap.get(posX, posY, posZ);
            if (hitID == (int)Block.ID.Temporary)
            {
                // A living actor turns the temporary cell into a solid block; an actor at zero or
                // below HP clears it to air.
                if (this.Actor.HP > 0)
                {
                    stageMap.set(posX, posY, posZ, (int)Block.ID.Block);
                }
                else
                {
                    stageMap.set(posX, posY, posZ, (int)Block.ID.Air);
                }
                // Set after any change so the map's instance draw data is marked as modified.
                stageMap.ModifyInstanceDrawPart = true;
            }
        }

        /// <summary>
        /// 指定の位置のブロックを壊す
        /// </summary>
        /// <param name="isEffect">エフェクトを出力するか</param>
        /// <returns>壊されたブロックのID</returns>
        public int break_block(Microsoft.Xna.Framework.Vector3 pos, Actor actor, bool isEffect = true, bool isSetCurrentPosZ = false)
        {
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            // Cells are centred on Offset + UnitSize * index, so half a unit is subtracted to get
            // the lower edge of cell 0. Worked case: Offset.X 0, UnitSize.X 5, pos.X 7 gives (7 +
            // 2.5) / 5 = 1.9, which becomes cell 1 covering 2.5 to 7.5.
            Microsoft.Xna.Framework.Vector3 stageMin = stageMap.Offset - (stageMap.UnitSize * 0.5f);
            const int breakID = (int)Block.ID.Block;
            int hitID = (int)Block.ID.Air;
            // Uses layer 2 unless the caller asks for the actor's current layer.
            int posZ = isSetCurrentPosZ ? actor.CurrentPosZ : 2;
            int posX = (int)((pos.X - stageMin.X) / stageMap.UnitSize.X);
            int posY = (int)((pos.Y - stageMin.Y) / stageMap.UnitSize.Y);
            if (0 <= posX && posX < stageMap.CountX
                && 0 <= posY && posY < stageMap.CountY)
            {
                // Returns the ID found at the cell, or Air when the position is outside the grid.
                // Only a Block cell is broken.
                hitID = stageMap.get(posX, posY, posZ);
                if (hitID == breakID)
                {
                    event_break_block(posX, posY, posZ, hitID, isEffect);
                }
            }
            return hitID;
        }

        /// <summary>
        /// Breaks every solid block whose box meets the sphere, on layer 2. attackDir narrows the
        /// cells checked. Returns -1 when a forward attack is behind the actor.
        /// </summary>
        public int break_block(ref Microsoft.Xna.Framework.BoundingSphere bs, Actor actor, bool isEffect, AttackDir attackDir)
        {
            Microsoft.Xna.Framework.Vector3 center = bs.Center;
            float r = bs.Radius;
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            Microsoft.Xna.Framework.Vector3 stageMin = stageMap.Offset - (stageMap.UnitSize * 0.5f);
            const int breakID = (int)Block.ID.Block;
            int hitID = (int)Block.ID.Air;
            const int posZ = 2;
            // Starts with every cell covered by the square around the sphere, from center - r to
            // center + r on each axis.
            int minX = (int)((center.X - stageMin.X - r) / stageMap.UnitSize.X);
            int minY = (int)((center.Y - stageMin.Y - r) / stageMap.UnitSize.Y);
            int maxX = (int)((center.X - stageMin.X + r) / stageMap.UnitSize.X);
            int maxY = (int)((center.Y - stageMin.Y + r) / stageMap.UnitSize.Y);
            // 横向きの場合は，打撃を受けた横側のブロックのみ対象にする
            if (attackDir == AttackDir.forward)
            {
                // Forward attacks skip rows below the actor's Y + 0.5.
                minY = (int)((actor.Position.Y + 0.5f - stageMin.Y) / stageMap.UnitSize.Y);
                // 背を向けている場合は無視
                float dirX = actor.Skeleton.DirectionScaled.X;
                Microsoft.Xna.Framework.Vector3 actorPos = actor.Position;
                if (dirX > 0.0f)
                {
                    // The sphere centre must be more than 2.5 units ahead of the actor in the
                    // facing direction given by the sign of dirX.
                    if (bs.Center.X < actorPos.X + 2.5f)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (bs.Center.X > actorPos.X - 2.5f)
                    {
                        return -1;
                    }
                }
            }
            // 縦の場合は正面のブロックのみ対象
            else if (attackDir == AttackDir.down)
            {
                float dirX = actor.Skeleton.DirectionScaled.X;
                Microsoft.Xna.Framework.Vector3 actorPos = actor.Position;
                if (dirX > 0.0f)
                {
                    // Down attacks keep only the columns starting 5 units in front of the actor,
                    // cutting off the near side by raising minX or lowering maxX.
                    minX = (int)((actorPos.X - stageMin.X + 5.0f) / stageMap.UnitSize.X);
                }
                else
                {
                    maxX = (int)((actorPos.X - stageMin.X - 5.0f) / stageMap.UnitSize.X);
                }
            }
            // The cell range can run outside the grid; the bounds test inside skips those cells.
            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    if (0 <= x && x < stageMap.CountX
                        && 0 <= y && y < stageMap.CountY)
                    {
                        hitID = stageMap.get(x, y, posZ);
                        if (hitID == breakID)
                        {
                            // The cell range is only a coarse pass; a block breaks only if its box
                            // really meets the sphere.
                            Microsoft.Xna.Framework.BoundingBox bbox = stageMap.get_bbox(x, y, posZ);
                            if (bbox.Intersects(bs))
                            {
                                event_break_block(x, y, posZ, hitID, isEffect);
                            }
                        }
                    }
                }
            }
            // Returns the ID of the last in-grid cell scanned, not necessarily a broken one, and
            // Air if no cell was in range.
            return hitID;
        }

        /// <summary>
        /// Clears a cell to air through set_remove and can show the break effect. Callers pass the
        /// ID the cell had before, which picks the effect.
        /// </summary>
        public void event_break_block(int posX, int posY, int posZ, int hitID, bool isEffect)
        {
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            // The removal is written before the effect block runs, so the cell is air even when
            // isEffect is false.
            stageMap.set_remove(posX, posY, posZ, (int)Block.ID.Air);
            stageMap.ModifyInstanceDrawPart = true;
            if (isEffect)
            {
                // Effect position is the cell centre: Offset plus UnitSize times each index.
                Microsoft.Xna.Framework.Vector3 effectPos = stageMap.Offset;
                effectPos.X += stageMap.UnitSize.X * posX;
                effectPos.Y += stageMap.UnitSize.Y * posY;
                effectPos.Z += stageMap.UnitSize.Z * posZ;
                LaSys.ModelEffect.ModelEffectNode modelEffect = null;
                if (hitID == (int)Block.ID.Block || hitID == (int)Block.ID.Temporary)
                {
                    modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
                    GameSound.PlayCue(SoundTrack.BrakeEnemy01);

                    // ブロック破壊スコア
                    if (this.Actor == this.Actor.Scene.PlayerActor)
                    {
                        // Score of 5 and the dead effect are given only when this actor is the
                        // scene's player. Breaks by other actors, or with isEffect false, give no
                        // score.
                        this.Actor.Scene.add_score(5, effectPos);
                        this.Actor.Scene.add_dead_effect(7, effectPos, 0.0f, 0, 0.0f, 0.0f);
                    }
                }
                else
                {
                    // Any other ID, such as Treasure from kick_block, uses the pot effect and
                    // plays no sound.
                    modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakPot);
                }
                if (modelEffect != null)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        modelEffect.AddParticle(effectPos, Microsoft.Xna.Framework.Vector3.Zero);
                    }
                }
            }
        }

        /// <summary>
        /// Breaks one cell at pos on layer 2 if it is a Block, Temporary or Treasure block, then
        /// shows the effect here and fires a block missile from the cell centre. Returns the cell's
        /// ID, or Air if pos is outside the grid.
        /// </summary>
        public int kick_block(Microsoft.Xna.Framework.Vector3 pos, Actor actor, AttackDir dir)
        {
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            Microsoft.Xna.Framework.Vector3 stageMin = stageMap.Offset - (stageMap.UnitSize * 0.5f);
            const int breakID = (int)Block.ID.Block;
            int hitID = (int)Block.ID.Air;
            const int posZ = 2;
            int posX = (int)((pos.X - stageMin.X) / stageMap.UnitSize.X);
            int posY = (int)((pos.Y - stageMin.Y) / stageMap.UnitSize.Y);
            bool isBreak = false;
            if (0 <= posX && posX < stageMap.CountX
                && 0 <= posY && posY < stageMap.CountY)
            {
                hitID = stageMap.get(posX, posY, posZ);
                if (hitID == breakID
                    || hitID == (int)Block.ID.Temporary
                    || hitID == (int)Block.ID.Treasure)
                {
                    // isEffect is false so event_break_block only clears the cell; the effect and
                    // sound come from this method and no score is given.
                    event_break_block(posX, posY, posZ, hitID, false);
                    isBreak = true;
                }
            }
            Microsoft.Xna.Framework.Vector3 effectPos = stageMap.Offset;
            effectPos.X += stageMap.UnitSize.X * posX;
            effectPos.Y += stageMap.UnitSize.Y * posY;
            effectPos.Z += stageMap.UnitSize.Z * posZ;
            if (isBreak)
            {
                LaSys.ModelEffect.ModelEffectNode modelEffect = null;
                if (hitID == (int)Block.ID.Block || hitID == (int)Block.ID.Temporary)
                {
                    modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
                    GameSound.PlayCue(SoundTrack.BrakeEnemy01);
                }
                else
                {
                    modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakPot);
                }
                if (modelEffect != null)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        modelEffect.AddParticle(effectPos, Microsoft.Xna.Framework.Vector3.Zero);
                    }
                }

                // A kicker more than a quarter unit above the cell centre sends the block downward
                // at speed 50.
                if (actor.Position.Y > effectPos.Y + stageMap.UnitSize.Y * 0.25f)
                {
                    this.Actor.Scene.add_missile(actor, effectPos, Microsoft.Xna.Framework.Vector3.Down * 50.0f, 2.5f, true, MissileBlock.CollisionType.Vertical);
                }
                else
                {
                    // Otherwise a down attack sends it upward, and any other direction sends it
                    // away from the kicker horizontally.
                    if (dir == AttackDir.down)
                    {
                        this.Actor.Scene.add_missile(actor, effectPos, Microsoft.Xna.Framework.Vector3.Up * 50.0f, 2.5f, true, MissileBlock.CollisionType.Vertical);
                    }
                    else
                    {
                        // Kicker to the right of the block sends it left, and otherwise right.
                        if (actor.Position.X > effectPos.X)
                        {
                            this.Actor.Scene.add_missile(actor, effectPos, Microsoft.Xna.Framework.Vector3.Left * 50.0f, 2.5f, false, MissileBlock.CollisionType.Holizontal);
                        }
                        else
                        {
                            this.Actor.Scene.add_missile(actor, effectPos, Microsoft.Xna.Framework.Vector3.Right * 50.0f, 2.5f, false, MissileBlock.CollisionType.Holizontal);
                        }
                    }
                }
            }
            return hitID;
        }

        /// <summary>
        /// Tests the four corners of a square with half-size radius around posFirst on layer 2, and
        /// breaks at most one Block, Temporary or Treasure cell.
        /// </summary>
        public int brake_block(Microsoft.Xna.Framework.Vector3 posFirst, float radius, Actor actor)
        {
            LaSys.StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            Microsoft.Xna.Framework.Vector3 stageMin = stageMap.Offset - (stageMap.UnitSize * 0.5f);
            const int breakID = (int)Block.ID.Block;
            int hitID = (int)Block.ID.Air;
            // Corner order from bit 0 and i / 2: i = 0 is (-r, -r), 1 is (+r, -r), 2 is (-r, +r)
            // and 3 is (+r, +r).
            for (int i = 0; i < 4; i++)
            {
                Microsoft.Xna.Framework.Vector3 pos = posFirst;
                if ((i & 0x1) == 0x1)
                {
                    pos.X += radius;
                }
                else
                {
                    pos.X -= radius;
                }
                if (i / 2 == 1)
                {
                    pos.Y += radius;
                }
                else
                {
                    pos.Y -= radius;
                }

                const int posZ = 2;
                int posX = (int)((pos.X - stageMin.X) / stageMap.UnitSize.X);
                int posY = (int)((pos.Y - stageMin.Y) / stageMap.UnitSize.Y);
                bool isBreak = false;
                if (0 <= posX && posX < stageMap.CountX
                    && 0 <= posY && posY < stageMap.CountY)
                {
                    hitID = stageMap.get(posX, posY, posZ);
                    if (hitID == breakID
                        || hitID == (int)Block.ID.Temporary
                        || hitID == (int)Block.ID.Treasure)
                    {
                        // Removes the cell directly rather than through event_break_block, so no
                        // score or dead effect comes from this path.
                        stageMap.set_remove(posX, posY, posZ, (int)Block.ID.Air);
                        isBreak = true;
                        stageMap.ModifyInstanceDrawPart = true;
                    }
                }
                Microsoft.Xna.Framework.Vector3 effectPos = stageMap.Offset;
                effectPos.X += stageMap.UnitSize.X * posX;
                effectPos.Y += stageMap.UnitSize.Y * posY;
                effectPos.Z += stageMap.UnitSize.Z * posZ;
                if (isBreak)
                {
                    LaSys.ModelEffect.ModelEffectNode modelEffect = null;
                    if (hitID == (int)Block.ID.Block || hitID == (int)Block.ID.Temporary)
                    {
                        modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
                        GameSound.PlayCue(SoundTrack.BrakeEnemy01);
                    }
                    else
                    {
                        modelEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakPot);
                    }
                    if (modelEffect == null)
                    {
                        // The loop stops after the first break even when no effect is found.
                        break;
                    }
                    for (int j = 0; j < 1; j++)
                    {
                        modelEffect.AddParticle(effectPos, Microsoft.Xna.Framework.Vector3.Zero);
                    }
                    break;
                }
            }
            // Returns the ID of the broken cell, or, if none broke, the ID at the last in-grid
            // corner tested (Air if no corner was in the grid).
            return hitID;
        }

        /// <summary>
        /// Default reaction to being hit just returns true; subclasses supply the real handling.
        /// </summary>
        public virtual bool yarare(Actor attacker, Microsoft.Xna.Framework.Vector3 hitPoint, AttackInfo attackInfo)
        {
            return true;
        }

        public virtual void attack_hit(Actor yarareActor)
        {
        }

        public virtual void osiai(Actor target, Microsoft.Xna.Framework.Plane plane, float elapsed, float umariLen)
        {
        }

        public virtual void event_avatar_change()
        {
        }

        /// <summary>
        /// The normal death path, with drops, score and effect.
        /// </summary>
        public virtual void dead_flag()
        {
            dead_flag(false);
        }

        /// <summary>
        /// force skips drops, the enemy count, score and dead_effect; dead() is called either way.
        /// </summary>
        public virtual void dead_flag(bool force)
        {
            if (!force)
            {
                // Drop count is the coin count plus SCORE / 100 with integer division. Worked
                // case: HasCoinNum 1 and SCORE 250 give 1 + 2 = 3.
                int scoreNum = this.HasCoinNum + this.SCORE / 100;
                if (this.Actor.CurrentPosZ == 2)
                {
                    // On layer 2 only one kind of drop is chosen: a heart first, then a one-up,
                    // then coins.
                    if (this.HasHeart && this.Actor.Scene.PlayerActor != null
                        && this.Actor.Scene.PlayerActor.AvatarID != (int)EPlayerAvatarID.Red)
                    {
                        foreach (Actor actor in this.Actor.Scene.Actors)
                        {
                            // Every hidden RedHeart actor found in the scene is made to appear at
                            // this actor's position, not just one.
                            ActionControlRedHeart ac = actor.ActionControl as ActionControlRedHeart;
                            if (ac != null)
                            {
                                if (!actor.Visibility)
                                {
                                    ac.appear(this.Actor.Position, Microsoft.Xna.Framework.Vector3.Zero);
                                }
                            }
                        }
                    }
                    else if (this.HasOneUp && this.Actor.Scene.PlayerActor != null)
                    {
                        foreach (Actor actor in this.Actor.Scene.Actors)
                        {
                            ActionControlOneUp ac = actor.ActionControl as ActionControlOneUp;
                            if (ac != null)
                            {
                                if (!actor.Visibility)
                                {
                                    ac.appear(this.Actor.Position, Microsoft.Xna.Framework.Vector3.Zero);
                                }
                            }
                        }
                    }
                    else if (scoreNum > 0)
                    {
                        // Coin drops are cancelled when any visible Star actor is within 2.5 units
                        // of this actor.
                        foreach (Actor actor in this.Actor.Scene.Actors)
                        {
                            ActionControlStar ac = actor.ActionControl as ActionControlStar;
                            if (ac != null)
                            {
                                if (actor.Visibility)
                                {
                                    float len = (this.Actor.Position - actor.Position).Length();
                                    if (len < 2.5f)
                                    {
                                        scoreNum = 0;
                                    }
                                }
                            }
                        }
                        // Pushes coins away from the player: an offset longer than 1 is scaled to
                        // length 15, and a shorter one is used as it is.
                        Microsoft.Xna.Framework.Vector3 offset = this.Actor.Position - this.Actor.Scene.PlayerActor.Position;
                        if (offset.Length() > 1.0f)
                        {
                            offset.Normalize();
                            offset *= 15.0f;
                        }
                        // スコア獲得物発生
                        for (int i = 0; i < scoreNum; i++)
                        {
                            // Random direction in the XY plane with length up to 20, then Y is
                            // forced upward and given an extra 20 to 40.
                            Microsoft.Xna.Framework.Vector3 vel = LaSys.Vector3Util.rand();
                            vel.Z = 0.0f;
                            vel.Normalize();
                            vel *= 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                            vel.Y = Math.Abs(vel.Y);
                            vel.Y += 20.0f + 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                            vel += offset;

                            // About one coin in five is the larger kind worth 500; the rest are
                            // worth 100.
                            if (LaSys.LaGraphic.random.NextDouble() < 0.2f)
                            {
                                this.Actor.Scene.add_coin(this.Actor, this.Actor.Center, vel, 1.5f, 500);
                            }
                            else
                            {
                                this.Actor.Scene.add_coin(this.Actor, this.Actor.Center, vel, 1.0f, 100);
                            }
                        }
                    }
                }
                else
                {
                    // Off layer 2 only coins drop, with no heart, one-up or Star check.
                    if (scoreNum > 0)
                    {
                        Microsoft.Xna.Framework.Vector3 offset = this.Actor.Position - this.Actor.Scene.PlayerActor.Position;
                        if (offset.Length() > 1.0f)
                        {
                            offset.Normalize();
                            offset *= 15.0f;
                        }
                        // スコア獲得物発生
                        for (int i = 0; i < scoreNum; i++)
                        {
                            Microsoft.Xna.Framework.Vector3 vel = LaSys.Vector3Util.rand();
                            vel.Z = 0.0f;
                            vel.Normalize();
                            vel *= 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                            vel.Y = Math.Abs(vel.Y);
                            vel.Y += 20.0f + 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                            vel += offset;

                            if (LaSys.LaGraphic.random.NextDouble() < 0.2f)
                            {
                                this.Actor.Scene.add_coin(this.Actor, this.Actor.Center, vel, 1.5f, 500);
                            }
                            else
                            {
                                this.Actor.Scene.add_coin(this.Actor, this.Actor.Center, vel, 1.0f, 100);
                            }
                        }
                    }
                }
                // The scene's EnemyCount goes up by one for each enemy that dies through this
                // path.
                if (this.IsEnemy)
                {
                    this.Actor.Scene.EnemyCount++;
                }
                // Score is added here only when SCORE is exactly 20; other SCORE values affect
                // only the drop count.
                if (this.SCORE == 20)
                {
                    this.Actor.Scene.add_score(this.SCORE, this.Actor.Position);
                }
                // The effect plays only on the non-forced path, before the dead() hook.
                dead_effect();
            }
            dead();
        }

        public virtual void dead()
        {
        }

        /// <summary>
        /// Default death effect at the actor's position; subclasses can replace it.
        /// </summary>
        public virtual void dead_effect()
        {
            this.Actor.Scene.add_dead_effect((int)EDeadEffectID.Noropppy, this.Actor.Position, 1.0f, 24, -1.0f, 1.0f, 0.5f);
        }

        /// <summary>
        /// Drop and score settings for dead_flag; the defaults here give no drops, no score and no
        /// enemy count.
        /// </summary>
        public virtual bool HasHeart { get { return false; } }
        public virtual bool HasOneUp { get { return false; } }
        public virtual int HasCoinNum { get { return 0; } }
        public virtual bool IsEnemy { get { return false; } }
        public virtual int SCORE { get { return 0; } }
    }
}
