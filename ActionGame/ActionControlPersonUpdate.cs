/*
 * Moves a person actor one step at a time. update_first plays the current action's sound events
 * and reads the pad into a left/right direction. It then either keeps knockback velocity or lets
 * decide_shift take a pending shift, falls back to free_move for plain moves, and eases horizontal
 * speed in move_x. The motion's own frame events (event_move, event_block) run only when the
 * action did not change this step, followed by gravity, flare power and facing. m_jumpNum, m_time,
 * m_createBlockFrame and Actor.DecideShift carry state between steps, and get_ground_frame replays
 * the same gravity ahead of time to predict a landing.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.ModelEffect;

namespace ActionGame
{
    public partial class ActionControlPerson
    {
        /// <summary> Frames (60 a second) a brick being built takes to turn solid. </summary>
        const float CREATE_BLOCK_FRAME = 30.0f;

        /// <summary>
        /// One step of a person (player, rival or boss, whose AI presses the buttons): the input
        /// turned into shifts and free moves, the action's frame events (a fresh action's from the
        /// next step on), then gravity and facing.
        /// </summary>
        public void update_first(float prevFrame, float curFrame, float elapsed)
        {
            // The action is taken before anything can shift it, so the later comparison with
            // ActiveAction can tell whether this step changed the action.
            ActionNode action = ActiveAction;
            foreach (FrameEvent e in action.FrameEvents)
            {
                SoundFrameEvent sound = e as SoundFrameEvent;
                // Only sound events are handled in this loop; the other event kinds are read by
                // event_move, event_block and move_x.
                if (sound != null && sound.check(prevFrame, curFrame))
                {
                    GameSound.PlayCue(sound.SoundID);
                }
            }
            if (Actor.IsGround)
            {
                // Touching the ground resets the jump count, so the two-jump limit in decide_shift
                // starts over.
                m_jumpNum = 0;
            }
            // m_time counts seconds spent in an action flagged DOWN_AO and drops to 0 in any
            // other; decide_shift compares it with Actor.DownStiff before a getup may start.
            m_time = action.check_flag(ActionFlag.DOWN_AO) ? m_time + elapsed : 0.0f;

            // dir is 1 for right, -1 for left and 0 for neither; holding both sides gives 1 - 1 =
            // 0, whether by D-pad or stick.
            int dir = (is_hold(InputKey.DPadRight) || is_hold(InputKey.LeftThumbstickRight) ? 1 : 0)
                - (is_hold(InputKey.DPadLeft) || is_hold(InputKey.LeftThumbstickLeft) ? 1 : 0);
            // cancelable gates free_move, and when false it makes move_x brake to a stop instead
            // of following the stick.
            bool cancelable = action.IsCancelEnable || action.is_cancel(curFrame);
            // While knockback time remains, the stored knockback X and Z replace all input-driven
            // motion and no shift or free move is read; gravity still acts on Y below.
            if (m_knockBackTime > 0.0f)
            {
                m_knockBackTime -= elapsed;
                Actor.Velocity = new Vector3(m_knockBackVel.X, Actor.VelocityY, m_knockBackVel.Z);
            }
            else
            {
                // Outside knockback any Z velocity is dropped every step.
                Actor.Velocity = new Vector3(Actor.VelocityX, Actor.VelocityY, 0.0f);
                shift_check(prevFrame, curFrame);
                // In the air, a jump command replaces the decided shift with the action's AC_COM_U
                // shift for this frame span, if it has one; decide_shift still enforces the
                // two-jump limit.
                if (!Actor.IsGround && is_jump_command(3))
                {
                    ShiftParam jump = action.get_shift(prevFrame, curFrame, ACTION_COMMAND.AC_COM_U);
                    if (jump != null)
                    {
                        Actor.DecideShift = jump;
                    }
                }
                // decide_shift returns true both when it shifts and when a shift is still waiting,
                // and either case blocks free moves this step.
                if (!decide_shift() && cancelable && Actor.IsInputEnable)
                {
                    free_move(dir);
                }
                // move_x runs even while a shift waits, so horizontal easing continues whenever
                // there is no knockback.
                move_x(dir, cancelable, elapsed);
            }
            // Skipped on a step that shifted, so a new action's move and block events start on the
            // next step, against its own frames.
            if (ActiveAction == action)
            {
                event_move(prevFrame, curFrame);
                event_block(prevFrame, curFrame);
            }

            float gravity = GRAVITY_ACCEL;
            // JUMP_SLOW_DOWN quarters gravity. Otherwise, while rising from a jump with the jump
            // button released, gravity doubles, so a short press gives a lower jump.
            if (ActiveAction.check((int)FrameEventID.JUMP_SLOW_DOWN, Actor.Frame))
            {
                gravity *= 0.25f;
            }
            else if (Actor.VelocityY > 0.0f && m_jumpNum > 0 && is_release_jump_command())
            {
                gravity *= 2.0f;
            }
            // Falling speed never goes below -MAX_JUMP_SPEED_DOWN; upward speed has no cap here.
            Actor.VelocityY = Math.Max(Actor.VelocityY - gravity * elapsed, -MAX_JUMP_SPEED_DOWN);

            // m_flarePower grows by elapsed each step during FLASH_LOD and is full after one
            // second in total; it drops straight to 0 once the event ends.
            m_flarePower = ActiveAction.check((int)FrameEventID.FLASH_LOD, Actor.Frame) ? Math.Min(1.0f, m_flarePower + elapsed) : 0.0f;
            update_turn(elapsed);
            // Facing eases toward m_turnDir by the fraction min(1, 2 × elapsed); with elapsed 1/60
            // about 3.3% of the gap closes each step.
            m_turnDirRatio += (m_turnDir - m_turnDirRatio) * Math.Min(1.0f, elapsed * 2.0f);
        }

        /// <summary>
        /// Takes the decided shift once its shift frame comes. A jump shift counts toward the two
        /// jumps; a getup waits until the down has lasted Actor.DownStiff seconds.
        /// </summary>
        bool decide_shift()
        {
            ShiftParam decide = Actor.DecideShift;
            // A decided shift that the current action does not list, for example one from an
            // action left since, is dropped.
            if (decide == null || !ActiveAction.ShiftParams.Contains(decide))
            {
                Actor.DecideShift = null;
                return false;
            }
            ACTION_COMMAND command = decide.Action.ActionCommand;
            // A jump count of 2 means both jumps are used, so a further jump shift is dropped.
            if (command == ACTION_COMMAND.AC_COM_U && m_jumpNum >= 2)
            {
                Actor.DecideShift = null;
                return false;
            }
            // Until the shift frame arrives, or while a getup waits out DownStiff, the shift stays
            // pending and true still blocks free moves.
            if (Actor.Frame < decide.ShiftFrame ||
                ((command == ACTION_COMMAND.AC_GETUP || command == ACTION_COMMAND.AC_GETUP_180) && m_time < Actor.DownStiff))
            {
                return true;
            }
            if (command == ACTION_COMMAND.AC_COM_U)
            {
                // The count becomes at least 2: from 1 after a ground jump, 1 → 2; from 0 after
                // walking off a ledge, max(0, 1) + 1 = 2. Either way this air jump is the last.
                m_jumpNum = Math.Max(m_jumpNum, 1) + 1;
            }
            Actor.shift(decide.Action);
            return true;
        }

        /// <summary>
        /// The plain moves of a cancelable action: on the ground jump, wand, crouch, run or stand;
        /// in the air the jump.
        /// </summary>
        void free_move(int dir)
        {
            // A direction of 0 keeps the last facing.
            if (dir != 0)
            {
                m_turnDir = dir;
            }
            // Jump is the default, so in the air, and on the step a ground jump starts, Jump is
            // the action chosen.
            EActionID next = EActionID.Jump;
            if (Actor.IsGround)
            {
                if (is_jump_command(8))
                {
                    // The ground jump sets speed directly and clears IsGround at once, so this
                    // step's gravity and ground reset already treat the actor as airborne;
                    // m_jumpNum 1 leaves one air jump.
                    Actor.VelocityY = JUMP_POWER;
                    Actor.IsGround = false;
                    m_jumpNum = 1;
                    input_buf(InputKey.X);
                }
                else if (is_press_attack_command(3))
                {
                    next = EActionID.UseWand;
                }
                else if (is_hold(InputKey.DPadDown) || is_hold(InputKey.LeftThumbstickDown))
                {
                    next = EActionID.Crouch;
                }
                else
                {
                    next = dir != 0 ? EActionID.Run : EActionID.Stand;
                }
            }
            ActionNode node = get_action(next);
            // get_action may give null for an action the actor lacks. Shifting only to a different
            // node keeps the current action from restarting every step.
            if (node != null && node != ActiveAction)
            {
                Actor.shift(node);
            }
        }

        /// <summary>
        /// Eases the horizontal speed toward the stick: running or air speed while free, a stop
        /// during other moves, or a JumpMoveFrameEvent's speed while one runs.
        /// </summary>
        void move_x(int dir, bool cancelable, float elapsed)
        {
            // For example, dir -1 on the ground aims at -MAX_DASH_SPEED, and dir 0 aims at a stop
            // with the normal acceleration.
            float target = dir * (Actor.IsGround ? MAX_DASH_SPEED : MAX_AIR_SPEED);
            float accel = Actor.IsGround ? ACCEL_POWER : AIR_ACCEL_POWER;
            // A non-cancelable action brakes to zero using the standing or jumping attack
            // deceleration.
            if (!cancelable)
            {
                target = 0.0f;
                accel = Actor.IsGround ? STAND_ATT_POWER : JUMP_ATT_POWER;
            }
            // An active JumpMoveFrameEvent overrides both values so the stick steers at its speed;
            // if several are active, the last one listed wins.
            foreach (FrameEvent e in ActiveAction.FrameEvents)
            {
                JumpMoveFrameEvent jumpMove = e as JumpMoveFrameEvent;
                if (jumpMove != null && jumpMove.check(Actor.Frame))
                {
                    target = dir * jumpMove.Speed;
                    accel = AIR_ACCEL_POWER;
                }
            }
            float step = accel * elapsed;
            // The clamp moves velocity toward target by at most step without overshooting. With
            // velocity 0, target 10 and step 2 the result is 2; with velocity 9 it is 10.
            Actor.VelocityX = MathHelper.Clamp(target, Actor.VelocityX - step, Actor.VelocityX + step);
        }

        /// <summary>
        /// The moves the motion asks for: a jump, a forward or upward speed, a set velocity.
        /// </summary>
        void event_move(float prevFrame, float curFrame)
        {
            // An X direction of exactly 0 counts as facing left.
            float facing = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1.0f : -1.0f;
            foreach (FrameEvent e in ActiveAction.FrameEvents)
            {
                // A jump event acts only on the step its start is crossed, so its speed is set
                // once. The other events below are tested with check and reapply on every step
                // they are active.
                if (e is JumpFrameEvent)
                {
                    if (e.start_check(prevFrame, curFrame))
                    {
                        Actor.VelocityY = ((JumpFrameEvent)e).Speed;
                        Actor.IsGround = false;
                    }
                }
                else if (!e.check(curFrame))
                {
                    continue;
                }
                else if (e is FowordVelocityFrameEvent)
                {
                    Actor.VelocityX = facing * ((FowordVelocityFrameEvent)e).Speed;
                }
                else if (e is UpVelocityFrameEvent)
                {
                    Actor.VelocityY = ((UpVelocityFrameEvent)e).Speed;
                }
                else if (e is SetVelocityFrameEvent)
                {
                    // The set velocity is mirrored on X to the facing side, while Y and Z are
                    // taken as given.
                    Vector3 vel = ((SetVelocityFrameEvent)e).Velocity;
                    vel.X *= facing;
                    Actor.Velocity = vel;
                }
            }
        }

        /// <summary>
        /// The motion's work on the bricks: the attack spheres break them (BREAK_STONE), the
        /// slide kicks the one ahead (KICK_STONE), a flung body breaks what it touches
        /// (BODY_BRAKE_BLOCK), and CREATE_STONE builds one ahead that turns solid unless the
        /// swing hit someone first.
        /// </summary>
        void event_block(float prevFrame, float curFrame)
        {
            ActionNode action = ActiveAction;
            float facing = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1.0f : -1.0f;
            // Either event enables breaking with the collision spheres of every active attack
            // event.
            if (action.check((int)FrameEventID.BREAK_STONE, curFrame) || action.check((int)FrameEventID.BREAK_STONE_BACK, curFrame))
            {
                Matrix mat = Actor.Matrix;
                foreach (FrameEvent e in action.FrameEvents)
                {
                    AttackFrameEvent attack = e as AttackFrameEvent;
                    // group stays null when the event is not an active attack event or its group
                    // cannot be found.
                    ColiGroup group = attack == null || !attack.check(curFrame) ? null : Actor.Collision.find_group(attack.AttackGroup);
                    if (group == null || group.m_index == null)
                    {
                        continue;
                    }
                    foreach (int index in group.m_index)
                    {
                        ColiSphere sphere = Actor.Collision.m_coli[index] as ColiSphere;
                        if (sphere != null)
                        {
                            // The sphere is placed in the world with the actor's matrix before it
                            // is tested against the bricks.
                            BoundingSphere bs = sphere.get_bounding_sphere(ref mat);
                            break_block(ref bs, Actor, true, attack.AttackInfo.Dir);
                        }
                    }
                }
            }
            if (action.check((int)FrameEventID.KICK_STONE, curFrame))
            {
                // Kicks at a point 2.5 up and 5 ahead of the actor's position on the facing side;
                // CREATE_STONE builds at the same point.
                kick_block(Actor.Position + Vector3.Up * 2.5f + Vector3.Right * (facing * 5.0f), Actor, AttackDir.forward);
            }
            if (action.check((int)FrameEventID.BODY_BRAKE_BLOCK, curFrame))
            {
                brake_block(Actor.Center, 2.5f, Actor);
            }

            StageMapDrawable map = Actor.Scene.StageMap;
            // A build acts once, on the step its event starts. The timer below advances only on
            // steps without a fresh start, so a new build restarts the count.
            if (action.start_check((int)FrameEventID.CREATE_STONE, prevFrame, curFrame))
            {
                int x, y, z;
                map.get_position(Actor.Position + Vector3.Up * 2.5f + Vector3.Right * (facing * 5.0f), out x, out y, out z);
                // A brick is built only inside the map on X and Y and only into Air, always in the
                // actor's CurrentPosZ row; the z from get_position is not used.
                if (0 <= x && x < map.CountX && 0 <= y && y < map.CountY && map.get(x, y, Actor.CurrentPosZ) == (int)Block.ID.Air)
                {
                    map.set(x, y, Actor.CurrentPosZ, (int)Block.ID.Temporary);
                    map.ModifyInstanceDrawPart = true;
                    // The centre of the cell, its box minimum plus half a unit, is where the
                    // effect plays and where create_block later builds.
                    m_createdPos = map.get_bbox(x, y, Actor.CurrentPosZ).Min + map.UnitSize * 0.5f;
                    // Counting starts at 1. With one frame per step the count reaches
                    // CREATE_BLOCK_FRAME (30) on the 29th step after the build.
                    m_createBlockFrame = 1.0f;
                    // Cleared for a new build; if it is true when the count ends, no brick is
                    // made.
                    m_notCreateStone = false;
                    ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
                    if (node != null)
                    {
                        node.AddParticle(m_createdPos, Vector3.Zero);
                    }
                }
            }
            else if (m_createBlockFrame > 0.0f)
            {
                // The count advances by the frames that passed this step, so its timing follows
                // the animation frames and not seconds.
                m_createBlockFrame += curFrame - prevFrame;
                if (m_createBlockFrame >= CREATE_BLOCK_FRAME)
                {
                    // Setting the count back to 0 stops the timer whether or not a brick is made.
                    m_createBlockFrame = 0.0f;
                    if (!m_notCreateStone)
                    {
                        create_block(m_createdPos);
                    }
                }
            }
        }

        /// <summary>
        /// How many frames (60 a second, at most maxFrame) a fall under gravity from here takes
        /// to reach a block this actor stands on; 0 when none is reached.
        /// </summary>
        public float get_ground_frame(float maxFrame)
        {
            StageMapDrawable map = Actor.Scene.StageMap;
            Vector3 pos = Actor.Position;
            float velY = Actor.VelocityY;
            // Each loop pass simulates one sixtieth of a second.
            for (int frame = 1; frame <= maxFrame; frame++)
            {
                // Uses the same gravity and fall cap as update_first, without the slow-down or
                // release doubling.
                velY = Math.Max(velY - GRAVITY_ACCEL / 60.0f, -MAX_JUMP_SPEED_DOWN);
                // Upward speed is capped at MAX_JUMP_SPEED_UP only for the position step; velY
                // itself keeps its uncapped value.
                pos.Y += Math.Min(velY, MAX_JUMP_SPEED_UP) / 60.0f;
                int x, y, z;
                map.get_position(pos, out x, out y, out z);
                // Counts only while falling, and only blocks in the actor's CurrentPosZ row whose
                // ID has its bit set in HitBlockFlag; for example, block ID 3 counts when bit 1 <<
                // 3 is set.
                if (velY < 0.0f && (Actor.HitBlockFlag & (1 << map.get(x, y, Actor.CurrentPosZ))) != 0)
                {
                    return frame;
                }
            }
            // The earliest possible hit is frame 1, so 0 always means no landing within maxFrame.
            return 0.0f;
        }
    }
}
