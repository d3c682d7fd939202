/*
 * Drives a spike enemy whose behaviour depends on Actor.AvatarID in every override. init_after
 * sets up each type's map cell, collision rays and starting state. update_action then runs a
 * per-frame state machine on m_time and m_action, while hit_plane and osiai, called on contact,
 * push those states on (turning after a wall, stopping on a floor or ceiling). Each frame
 * m_isAttack picks the Attack or Stand animation and drives a spike morph weight, which
 * update_scene copies onto the model. dead puts the actor into state 5, where update_action makes
 * it fall and fade until it is switched off.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.ModelEffect;

namespace ActionGame
{
    //地震で飛び出てくる奴
    public class ActionControlToge : ActionControl
    {
        /// <summary>
        /// True while the spike is out: isAttack returns it, and update_action uses it to pick the
        /// animation and the direction the spike morph moves.
        /// </summary>
        private bool m_isAttack;
        /// <summary>
        /// Seconds scaled by AttackSpeed; reset at most state changes so each state measures time
        /// from its own start.
        /// </summary>
        private float m_time;

        /// <summary>
        /// Morph weights of the "model/teki_y00" model, or null if that model is absent; every
        /// morph step is guarded on this.
        /// </summary>
        private ShapeWeight m_shapeWeight;
        /// <summary>
        /// Staging buffer with one value per morph weight, written in update_action and pushed to
        /// the model in update_scene.
        /// </summary>
        float[] m_shapeWeightValue;

        //行動
        int m_boundCount;               //バウンドカウンター
        /// <summary>
        /// State number whose meaning depends on type: for CW2, 2 waits, 0 moves and 1 turns; for
        /// CW5, 3 waits at home, 0 falls, 1 waits on the floor and 2 returns; 5 is the dying state
        /// for every type.
        /// </summary>
        int m_action;
        Vector3 m_dir = Vector3.Zero;   //跳ねっ返る方向
        /// <summary>
        /// Turn in degrees about Z, +90 or -90, applied over CW2's turn state; set by hit_plane and
        /// osiai.
        /// </summary>
        float m_moveRot;

        /// <summary>
        /// Indexed by the stage mode cast to int, so the mode must be 0 to 6; every entry is 1.0,
        /// so no mode currently changes the speed.
        /// </summary>
        float[] s_afAttackSpeed = new float[]{1.0f,
			1.0f,
			1.0f,
			1.0f,
			1.0f,
			1.0f,
            1.0f};
        /// <summary>
        /// Scales both the state timer and movement speed, so a larger value shortens every wait
        /// and speeds every move.
        /// </summary>
        public float AttackSpeed { get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; } }

        /// <summary>
        /// Indexed like the speed table; every entry is 1.0.
        /// </summary>
        float[] s_afIntervalRatio = new float[]{1.0f,
			1.0f,
			1.0f,
			1.0f,
			1.0f,
			1.0f,
            1.0f};
        /// <summary>
        /// Multiplies the waiting durations of the CW1, CW4, CW2 and CW5 cycles.
        /// </summary>
        public float IntervalRatio { get { return s_afIntervalRatio[(int)Actor.Scene.StageMode]; } }

        //目的地マス
        Vector3 m_targetPos;

        bool m_returnToge;

        public ActionControlToge() { }

        /// <summary>
        /// Prepares the actor by type before the first update; it must run before update_action,
        /// because it sets the starting m_action, m_dir and the morph buffer.
        /// </summary>
        public override void init_after()
        {
            StageMapDrawable stageMap = Actor.Scene.StageMap;

            Actor.AttachContext.Alpha = 1.0f;       //表示のアルファ値（寿命っぽい使い方。寿命無限にするには、上の行でdefalseeの値を入れておく）

            int _x, _y;
            int z;
            // Converts the world position to map cell indices; only the depth index is kept, as
            // the actor's Z layer.
            stageMap.get_position(Actor.Position, out _x, out _y, out z);
            Actor.CurrentPosZ = z;

            // Cleared first so that only CW2 and CW5, which assign rays below, get ground
            // collision rays.
            Actor.ActorGroundCollisionLocal = null;       //地面当たり判定

            //地面の当たり判定がない場合は -> Height用のColiSphereに当たり判定
            //地面の当たり判定がある場合は -> BlockColision用のColiSphereに当たり判定
            switch (Actor.AvatarID)
            {
                // CW1 fills an empty cell at its position with block 4, so the spike sits inside a
                // block.
                case (int)ToGeManager.ToGeType.ToGeCW1:
                    {
                        if (stageMap.get(Actor.Position) == (int)StageMapDrawable.MapStateType.MAP_BLOCK_0)
                        {
                            stageMap.set(Actor.Position, (int)StageMapDrawable.MapStateType.MAP_BLOCK_4);
                        }
                        Actor.HitBlockFlag &= ~0x10;
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW2:
                    {
                        // CW2 starts in its waiting state and begins moving after IntervalRatio
                        // seconds.
                        m_action = 2;

                        // Four rays tracing a 5-unit square around the actor, one per edge; for
                        // example the first starts at (2.5, -2.5) and runs 5 units left to (-2.5,
                        // -2.5).
                        Ray[] ray = new Ray[4];
                        ray[0] = new Ray(new Vector3(2.5f, -2.5f, 0.0f), Vector3.Left * 5);
                        ray[1] = new Ray(new Vector3(2.5f, 2.5f, 0.0f), Vector3.Down * 5);
                        ray[2] = new Ray(new Vector3(-2.5f, 2.5f, 0.0f), Vector3.Right * 5);
                        ray[3] = new Ray(new Vector3(-2.5f, -2.5f, 0.0f), Vector3.Up * 5);
                        Actor.ActorGroundCollisionLocal = ray;

                        Actor.HitBlockFlag &= ~0x10;
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW3:
                    {
                        m_action = 0;

                        Actor.CurrentPosZ = 1;

                        //奥壁の表面には出ないようにする
                        Vector3 pos = Actor.Position;
                        pos.Z = stageMap.Offset.Z + stageMap.UnitSize.Z * 1.0f;
                        Actor.Position = pos;

                        Actor.Rot = Vector3.Right * 90;

                        Actor.HitBlockFlag &= ~0x10;

                        // CW3 is marked with dead_flag(true) and hidden as soon as it is set up.
                        dead_flag(true);
                        Actor.Visibility = false;
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW4:
                    {
                        // CW4 fills its cell the same way CW1 does.
                        if (stageMap.get(Actor.Position) == (int)StageMapDrawable.MapStateType.MAP_BLOCK_0)
                        {
                            stageMap.set(Actor.Position, (int)StageMapDrawable.MapStateType.MAP_BLOCK_4);
                        }

                        m_action = 0;

                        Actor.HitBlockFlag &= ~0x10;
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW5:
                    {
                        m_action = 3;

                        Ray[] ray = new Ray[4];
                        ray[0] = new Ray(new Vector3(2.5f, -2.5f, 0.0f), Vector3.Left * 5);
                        ray[1] = new Ray(new Vector3(2.5f, 2.5f, 0.0f), Vector3.Down * 5);
                        ray[2] = new Ray(new Vector3(-2.5f, 2.5f, 0.0f), Vector3.Right * 5);
                        ray[3] = new Ray(new Vector3(-2.5f, -2.5f, 0.0f), Vector3.Up * 5);
                        Actor.ActorGroundCollisionLocal = ray;

                        // Home position that CW5 climbs back to in its return state.
                        m_targetPos = Actor.Position;

                        // Unlike the other types, which only clear bit 0x10, CW5 sets both 0x08
                        // and 0x10.
                        Actor.HitBlockFlag |= 0x08 | 0x10;
                    }
                    break;
            }

            {
                LaSys.AtModel model = Actor.AttachContext.find_model("model/teki_y00");
                if (model != null)
                {
                    m_shapeWeight = model.ShapeWeight;
                }
            }

            if (m_shapeWeight != null)
            {
                // Weight 1 is the spike morph; starting it at 0 keeps the spike retracted until
                // the first attack.
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                m_shapeWeight.m_weight[1].Value = 0.0f;

                // Sized to the model's weight count so that update_scene can copy index for index.
                m_shapeWeightValue = new float[m_shapeWeight.m_weight.Count];
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeightValue[i] = 0.0f;
                }
            }

            m_boundCount = 0;
            // CW2's first move after its wait is upward.
            m_dir = Vector3.Up;
            Actor.Velocity = Vector3.Zero;
            // A single point of HP, so one successful hit is enough.
            Actor.HP = 1;
        }

        /// <summary>
        /// Copies the buffered weights onto the model each scene update, so update_action never
        /// writes model weights directly.
        /// </summary>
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

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // The dying state is checked before any type logic, so a dead actor of any type only
            // falls and fades.
            if (m_action == 5)
            {
                //やられ：落ちながら消える
                m_isAttack = false;
                // Gravity of 70 units/s² capped at -50; from the launch speed of 30 set in dead,
                // vertical speed reaches 0 after about 0.43 s.
                Actor.VelocityY = Math.Max(-50, Actor.Velocity.Y - elapsed * 70);
                m_removeCount++;
                // Fades by call count, not time: after 15 calls alpha is 0.5, and it reaches 0 at
                // 30.
                Actor.AttachContext.Alpha = 1.0f - (float)m_removeCount / 30;
                // Switching off action control, visibility and collision ends these updates once
                // the fade is done or the actor leaves the camera view.
                if (m_removeCount > 30 || !Actor.Scene.ActiveCamera.BoundingFrustum.Intersects(Actor.BBox))
                {
                    Actor.IsActionControl = false;
                    Actor.Visibility = false;
                    Actor.IsCollide = false;
                }
                return;
            }

            m_time += elapsed * AttackSpeed;
            // Movement speed of 10 units per second times AttackSpeed.
            float speed = 10.0f * AttackSpeed;

            switch (Actor.AvatarID)
            {
                case (int)ToGeManager.ToGeType.ToGeCW1:
                case (int)ToGeManager.ToGeType.ToGeCW4:
                    {
                        //ブロックの中で休んでは、1秒トゲを出す
                        if (m_time > 2.0f * IntervalRatio + 1.0f)
                        {
                            m_time = 0.0f;
                        }
                        m_isAttack = m_time > 2.0f * IntervalRatio;
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW2:
                    {
                        switch (m_action)
                        {
                            case 2:     //出てくるまで待つ
                                m_isAttack = false;
                                if (m_time > IntervalRatio)
                                {
                                    m_action = 0;
                                }
                                break;
                            case 0:     //m_dirへ進む（壁に当たると hit_plane / osiai が 1 にする）
                                m_isAttack = true;
                                Actor.Velocity = m_dir * speed;
                                break;
                            case 1:     //m_moveRotだけ回って、上を次の進行方向にする
                                {
                                    m_isAttack = false;
                                    Vector3 rot = Actor.Rot;
                                    // For 0.5 s the rotation advances by m_moveRot * 2 per second,
                                    // which adds up to roughly the full ±90 degrees.
                                    if (m_time < 0.5f)
                                    {
                                        rot.Z += m_moveRot * 2.0f * elapsed * AttackSpeed;
                                        Actor.Rot = rot;
                                    }
                                    else
                                    {
                                        // Snaps to the nearest multiple of 90 to remove per-frame
                                        // drift, e.g. 88.7 becomes 90.
                                        rot.Z = (float)Math.Round(rot.Z / 90.0f) * 90.0f;
                                        Actor.Rot = rot;
                                        Vector3 up = Actor.Matrix.Up;
                                        // Rounding the model's up vector gives an axis-aligned
                                        // direction such as (-1, 0, 0), which becomes the new
                                        // travel direction; this replaces any m_dir set during the
                                        // turn.
                                        m_dir = new Vector3((float)Math.Round(up.X), (float)Math.Round(up.Y), 0.0f);
                                        m_action = 0;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW5:
                    {
                        switch (m_action)
                        {
                            // CW5 cycle: wait 2 * IntervalRatio at home, fall, wait IntervalRatio
                            // on the floor, then rise back home.
                            case 3:     //元の位置で待つ
                                m_isAttack = false;
                                Actor.Velocity = Vector3.Zero;
                                if (m_time > 2.0f * IntervalRatio)
                                {
                                    m_action = 0;
                                }
                                break;
                            // m_time is not reset when leaving the home wait; hit_plane resets it
                            // on landing, so the floor wait is timed from touchdown.
                            case 0:     //落ちる（床に着くと hit_plane が 1 にする）
                                m_isAttack = true;
                                // Same gravity and cap as the dying fall.
                                Actor.VelocityY = Math.Max(-50, Actor.Velocity.Y - elapsed * 70);
                                break;
                            case 1:     //床で待つ
                                Actor.Velocity = Vector3.Zero;
                                if (m_time > IntervalRatio)
                                {
                                    m_action = 2;
                                }
                                break;
                            case 2:     //元の位置へ戻る（天井に当たると hit_plane が 3 にする）
                                m_isAttack = false;
                                Actor.Velocity = Vector3.Up * speed;
                                // Snapping to the home position stops any overshoot from building
                                // up, and resetting the timer makes the home wait start on
                                // arrival.
                                if (Actor.Position.Y >= m_targetPos.Y)
                                {
                                    Actor.Position = m_targetPos;
                                    m_action = 3;
                                    m_time = 0.0f;
                                }
                                break;
                        }
                    }
                    break;
            }

            if (m_shapeWeight != null)
            {
                //トゲの出し入れ
                m_shapeWeightValue[1] = MathHelper.Clamp(m_shapeWeightValue[1] + (m_isAttack ? 10.0f : -2.0f) * elapsed, 0.0f, 1.0f);
            }

            // The animation is switched only when it changes, so an animation already playing is
            // not restarted every frame.
            ActionNode action = get_action(m_isAttack ? ActionControl.EActionID.Attack : ActionControl.EActionID.Stand);
            if (ActiveAction != action)
            {
                Actor.shift(action);
            }
        }

        /// <summary>
        /// Reacts to a plane contact by type; ratio 0.6 means a wall counts as head-on when it
        /// faces against the travel direction within about 53 degrees.
        /// </summary>
        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            float ratio = 0.6f;

            switch (Actor.AvatarID)
            {
                default: break;
                case (int)ToGeManager.ToGeType.ToGeCW2:
                    {
                        if (m_action == 0)
                        {
                            // Counts every contact while moving, glancing ones included, so the
                            // turn pattern depends on all contacts.
                            m_boundCount++;

                            if (Vector3.Dot(-plane.Normal, m_dir) > ratio)
                            {
                                break_block(Actor.Position + m_dir * 5.0f, Actor, true);       //ブロックを壊す

                                if (Math.Abs(plane.Normal.X) > ratio)
                                {
                                    //方向変更
                                    switch (m_boundCount / 7 % 2)
                                    {
                                        case 0: m_moveRot = plane.Normal.X > 0.0f ? -90 : 90; break;
                                        case 1: m_moveRot = plane.Normal.X > 0.0f ? 90 : -90; break;
                                        default: break;
                                    }
                                }
                                else if (Math.Abs(plane.Normal.Y) > ratio)
                                {
                                    //方向変更
                                    switch (m_boundCount / 7 % 2)
                                    {
                                        case 0: m_moveRot = plane.Normal.Y > 0.0f ? -90 : 90; break;
                                        case 1: m_moveRot = plane.Normal.Y > 0.0f ? 90 : -90; break;
                                        default: break;
                                    }
                                }

                                // m_dir is not changed here; the turn state works out the new
                                // direction from the rotated model when it finishes.
                                m_action = 1;
                                Actor.HitBlockFlag &= ~0x10;
                                Actor.Velocity = Vector3.Zero;
                                m_time = 0.0f;

                                // Drops back to Stand right away so the turn is shown without the
                                // spike animation.
                                if (ActiveAction != get_action(ActionControl.EActionID.Stand))
                                {
                                    Actor.shift(get_action(ActionControl.EActionID.Stand));
                                }
                            }
                        }

                        // Runs on every contact in every state, not only on the contacts that
                        // start a turn.
                        hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
                    }
                    break;

                case (int)ToGeManager.ToGeType.ToGeCW3:
                    {
                        Vector3 v = m_targetPos - Actor.Position;
                        v.Normalize();

                        // In state 1, a plane whose normal points against the direction to the
                        // target (dot below -0.2) stops the actor and moves it to state 3.
                        if (m_action == 1 && Vector3.Dot(v, plane.Normal) < -0.2f)
                        {
                            m_action = 3;
                            m_time = 0.0f;
                            Actor.Velocity = Vector3.Zero;
                        }

                        //当たった場合はY軸方向を打ち消す
                        hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
                    }
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW4:
                    {
                    }
                    // CW4 does nothing on plane contact.
                    break;
                case (int)ToGeManager.ToGeType.ToGeCW5:
                    {
                        if (m_action == 0)
                        {
                            // A floor is a plane whose normal Y is above 0.9; other contacts while
                            // falling keep the actor falling.
                            if (plane.Normal.Y > 0.9f)
                            {
                                m_action = 1;
                                m_time = 0.0f;
                            }

                            // Every contact while falling breaks the block 5 units along the
                            // model's up axis.
                            Vector3 up = Actor.Matrix.Up;
                            Vector3 blockPos = Actor.Position + up * 5;
                            break_block(blockPos, Actor, true);       //ブロックを壊す
                        }
                        else if (m_action == 2)
                        {
                            // A ceiling, with normal Y below -0.9, also ends the return early.
                            if (plane.Normal.Y < -0.9f)
                            {
                                m_action = 3;
                                m_time = 0.0f;
                            }
                        }

                        //当たった場合はXY軸方向を打ち消す
                        hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
                    }
                    break;
            }
        }
        /// <summary>
        /// Forwards to hit_plane with the target's position, or the zero vector when there is no
        /// target.
        /// </summary>
        public override void hit_plane_actor(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Actor target)
        {
            if (target != null)
                hit_plane(plane, hitPos, coliRay, elapsed, planeVel, target.Position);
            else
                hit_plane(plane, hitPos, coliRay, elapsed, planeVel, Vector3.Zero);
        }
        public override bool isAttack() { return m_isAttack; }
        /// <summary>
        /// Plays the block-break effect and sound at the missile; only CW1 dies from it, yet every
        /// type reports the hit as handled.
        /// </summary>
        public override bool hit_missile(Missile m)
        {
            ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            effect.AddParticle(m.Position, Vector3.Zero);

            switch (Actor.AvatarID)
            {
                case (int)ToGeManager.ToGeType.ToGeCW1:
                    dead_flag();
                    break;
            }

            return true;
        }
        /// <summary>
        /// Launches the actor up at 30 and back at -10 in Z, then enters state 5; the timers are
        /// reset so the fade starts from full alpha.
        /// </summary>
        public override void dead()
        {
            ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
            effect.AddParticle(Actor.Position, Vector3.Zero);

            Actor.ActiveAction = Actor.ActionControl.get_action(ActionControl.EActionID.Stand);
            Actor.CurrentPosZ = 1;

            //上にふっとぶ
            Vector3 move = Vector3.Zero;
            move.Y = 30;
            move.Z = -10;

            Actor.Velocity = move;
            m_action = 5;
            m_removeCount = 0;
            m_time = 0.0f;

            // Clears the actor's map cell with set_remove and flags the map's instanced draw part
            // as modified.
            Actor.Scene.StageMap.set_remove(Actor.Position, 0);
            Actor.Scene.StageMap.ModifyInstanceDrawPart = true;

            Actor.HP = 0;
        }

        /// <summary>
        /// Number of dying-state updates so far; drives the fade and the cut-off after 30.
        /// </summary>
        private int m_removeCount;

        /// <summary>
        /// Only a living actor hit by an attacker whose control is ActionControlPerson can die.
        /// With unit height 10 and the person at Y 20, the limit is 16: a spike at 17 dies from any
        /// hit, one at 15 only from a downward attack. Every other case returns false.
        /// </summary>
        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            if (Actor.IsLive)
            {
                if (attacker != null)
                {
                    {
                        ActionControlPerson ac = attacker.ActionControl as ActionControlPerson;
                        if (ac != null)
                        {
                            float playerY = ac.Actor.Position.Y;
                            if (Actor.Position.Y > (playerY - (attacker.Scene.StageMap.UnitSize.Y * 0.4f)) || attackInfo.Dir == AttackDir.down)
                            {
                                GameSound.PlayCue(SoundTrack.BrakeEnemy01);

                                dead_flag();
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Push-out contact for CW2, matching hit_plane but with a stricter 0.9 threshold. It also
        /// sets m_dir directly, though the turn state overwrites it when it ends. It does not call
        /// hit_plane_move_pos.
        /// </summary>
        public override void osiai(Actor target, Plane plane, float elapsed, float umariLen)
        {
            switch (Actor.AvatarID)
            {
                default: break;
                case (int)ToGeManager.ToGeType.ToGeCW2:
                    {
                        if (m_action == 0)
                        {
                            m_boundCount++;

                            if (Vector3.Dot(-plane.Normal, m_dir) > 0.9f)
                            {
                                break_block(Actor.Position + m_dir * 5.0f, Actor, true);       //ブロックを壊す

                                if (Math.Abs(plane.Normal.X) > 0.9f)
                                {
                                    //方向変更
                                    switch (m_boundCount / 7 % 2)
                                    {
                                        // Side wall: case 0 picks Up and case 1 picks Down, with
                                        // the turn sense flipping as in hit_plane.
                                        case 0: m_dir = Vector3.Up; m_moveRot = plane.Normal.X > 0.0f ? -90 : 90; break;
                                        case 1: m_dir = Vector3.Down; m_moveRot = plane.Normal.X > 0.0f ? 90 : -90; break;
                                        default: break;
                                    }
                                }
                                else if (Math.Abs(plane.Normal.Y) > 0.9f)
                                {
                                    //方向変更
                                    switch (m_boundCount / 7 % 2)
                                    {
                                        // Floor or ceiling: case 0 picks Left and case 1 picks
                                        // Right.
                                        case 0: m_dir = Vector3.Left; m_moveRot = plane.Normal.Y > 0.0f ? -90 : 90; break;
                                        case 1: m_dir = Vector3.Right; m_moveRot = plane.Normal.Y > 0.0f ? 90 : -90; break;
                                        default: break;
                                    }
                                }

                                m_action = 1;
                                Actor.HitBlockFlag &= ~0x10;
                                Actor.Velocity = Vector3.Zero;
                                m_time = 0.0f;

                                if (ActiveAction != get_action(ActionControl.EActionID.Stand))
                                {
                                    Actor.shift(get_action(ActionControl.EActionID.Stand));
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public override bool IsEnemy { get { return true; } }

        /// <summary>
        /// Score awarded for this enemy.
        /// </summary>
        public override int SCORE { get { return 500; } }

        /// <summary>
        /// Rolled again on every read, so two reads can differ: 3, 2 or 0 coins, each with a
        /// one-in-three chance.
        /// </summary>
        public override int HasCoinNum
        {
            get
            {
                int r = LaGraphic.random.Next(3);
                switch (r)
                {
                    case 0: return 3;
                    case 1: return 2;
                    default: return 0;
                }
            }
        }
    }
}
