/*
 * Runs one stage enemy whose behaviour is chosen by Actor.AvatarID: avatar 0 starts switched off
 * and dies on any surface contact, avatars 1 and 2 crawl along the surfaces they touch, avatar 3
 * bounces at a constant speed, and any other id breaks blocks it meets and dies when a break
 * returns something other than 0 or 4. init_after picks the setup and calls appear, update_action
 * moves and spins the model every frame, and the hit_* and yarare callbacks change direction or
 * kill it. After dead() sets m_isDead, the same methods switch to a falling, fading path until the
 * actor is hidden.
 */
using System;
using System.Linq;
using LaSys;
using LaSys.ModelEffect;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    public class ActionControlFeito : ActionControl
    {
        /// <summary>
        /// Set only by dead(); it switches update_action and hit_plane to the falling path and
        /// keeps the kill code from running twice.
        /// </summary>
        bool m_isDead;
        bool m_isAttack;
        
        /// <summary>
        /// Counts updates since death; alpha is 1 - count/30, so after 15 updates the model is at
        /// half alpha.
        /// </summary>
        public int m_removeCount;
        /// <summary>
        /// Unit direction of travel for avatars 1 and 2, first taken from appear's velocity and
        /// then from each surface that hit_plane reports.
        /// </summary>
        Vector3 m_baseDir;
        /// <summary>
        /// When longer than 0.01 it replaces the surface-derived direction; update_action clears it
        /// after one use.
        /// </summary>
        Vector3 m_prioDir;

        /// <summary>
        /// Speed in units per second; it also scales how fast the model spins about X.
        /// </summary>
        float m_baseSpeed;
        /// <summary>
        /// Seconds since hit_plane last reset it; avatars 1 and 2 use it to tell how long they have
        /// gone without touching a surface.
        /// </summary>
        float m_groundTime;

        public ActionControlFeito()
        {

        }

        public override void init_after()
        {
            // Bit mask of the blocks this actor collides with; cases 2 and 3 below replace it with
            // narrower masks.
            this.Actor.HitBlockFlag = 2|4|8|16|32|64;

            switch (this.Actor.AvatarID)
            {
                // Avatar 0 gets no update, drawing or collision from this point on.
                case 0:
                    this.Actor.IsActionControl = false;
                    this.Actor.Visibility = false;
                    this.Actor.IsCollide = false;
                    this.Actor.CurrentPosZ = 1;

                    this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Stand);
                    break;
                case 1:
                    m_baseSpeed = 5;
                    this.appear(this.Actor.Position, Vector3.Right * m_baseSpeed);
                    this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Attack);
                    break;

                case 2:
                    m_baseSpeed = 15;
                    this.appear(this.Actor.Position, Vector3.Right * m_baseSpeed);
                    this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Attack);
                    this.Actor.HitBlockFlag = 4|8|16;
                    break;

                case 3:
                    m_baseSpeed = 5;
                    this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Attack);
                    // The diagonal start velocity is (5,5,0), about 7.07 long; the first bounce in
                    // hit_plane rescales it to exactly m_baseSpeed.
                    this.appear(this.Actor.Position, (Vector3.Right + Vector3.Up) * m_baseSpeed);

                    this.Actor.HitBlockFlag = 4 | 8 | 16 | 64;
                    break;
            }

            this.Actor.AttachContext.Alpha = 1.0f;

            this.Actor.BBoxSize = 2.5f;
        }

        public override void appear(Vector3 pos, Vector3 vel)
        {
            // 位置を算出する
            this.Actor.Position = pos;
            this.Actor.Velocity = vel;

            // A zero velocity leaves nothing to normalize, so callers pass a moving start
            // velocity.
            m_baseDir = vel;
            m_baseDir.Normalize();

            this.Actor.IsActionControl = true;
            this.Actor.Visibility = true;
            this.Actor.IsCollide = true;

            // マップ座標
            StageMapDrawable stageMap = this.Actor.Scene.StageMap;
            int mapX, mapY, mapZ;
            stageMap.get_position(this.Actor.Position, out mapX, out mapY, out mapZ);

            // 現在位置
            this.Actor.CurrentPosZ = mapZ;

            // Clearing these revives an actor that died earlier and is placed again.
            m_isDead = false;
            m_removeCount = 0;

            this.Actor.AttachContext.Alpha = 1.0f;

            // スキンを再計算する
            this.Actor.Skeleton.calc_char_scaling_matrix();
            this.Actor.Skeleton.calc_skeleton(0.0f);

            // 当たり判定を再計算する
            this.Actor.Collision.start(this.Actor.Position, this.Actor.Matrix);

            // ゲームストップ状態を解除
            this.Actor.Pause = false;

        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // A zero or negative step skips the whole update, including the frame wrap at the end.
            if (elapsed <= 0)
            {
                return;
            }

            StageMapDrawable stageMap = this.Actor.Scene.StageMap;

            // Cleared every update; in this class only hit_plane sets it again, for avatars 1 and
            // 2.
            this.Actor.IsGround = false;

            if (m_isDead)
            {
                // ジャンプ動き
                this.Skeleton.RootTransformObj.m_rot.Y = 0;

                // After dead() launches it upward at 10, with steps of 1/60 s gravity takes about
                // 1.17 off per update, so it starts falling after about 9 updates; the Z speed
                // stays fixed at -10.
                this.Actor.VelocityY = Math.Max(-50, this.Actor.Velocity.Y - (elapsed * 70));
                this.Actor.VelocityZ = -10;
                m_removeCount++;

                int mapX, mapY, mapZ;
                stageMap.get_position(this.Actor.Position, out mapX, out mapY, out mapZ);
                // While dead the layer is held at 1 or lower.
                this.Actor.CurrentPosZ = Math.Min(1, mapZ);


                Camera cam = this.Actor.Scene.ActiveCamera;
                int vanishStartCount = 30;
                this.Actor.AttachContext.Alpha = 1.0f - (float)m_removeCount / vanishStartCount;
                // The actor is switched off once more than 30 dead updates have passed or its box
                // leaves the camera view, whichever comes first.
                if (m_removeCount > vanishStartCount || 
                    !cam.BoundingFrustum.Intersects(this.Actor.BBox))
                {
                    // 消す
                    this.Actor.IsActionControl = false;
                    this.Actor.Visibility = false;
                    this.Actor.IsCollide = false;
                }
            }
            else
            {
                // 画面上のどの位置にいるか取得
                int x, y, z;
                stageMap.get_position(this.Actor.Position, out x, out y, out z);

                this.Actor.CurrentPosZ = z;
                // Map layers deeper than 6 count as off screen, so the actor is killed.
                if (this.Actor.CurrentPosZ > 6)
                {
                    // 画面外で死亡
                    this.dead_flag(true);
                }

                if (this.Actor.AvatarID == 1 ||
                    this.Actor.AvatarID == 2)
                {
                    // とげとげ or ガトゲッコー

                    if (m_prioDir.Length() > 0.01f)
                    {
                        m_baseDir = m_prioDir;
                        m_prioDir = Vector3.Zero;
                    }

                    // まわるまわる
                    this.Skeleton.RootTransformObj.m_rot.Y =
                        (float)(-Math.Abs(m_baseDir.X) * 90f - Math.Abs(m_baseDir.Y) * 90f);

                    // The threshold is counted in 60 Hz frames: 20 frames is about 0.33 s for
                    // avatar 1, and 30 frames is 0.5 s for avatar 2.
                    float groundFree = 20;
                    if (this.Actor.AvatarID == 2)
                    {
                        groundFree = 30;
                        break_block(Actor.Position, Actor, isSetCurrentPosZ: true);
                    }

                    if (!this.Actor.IsGround)
                    {
                        m_groundTime += elapsed;
                        if (m_groundTime * 60 > groundFree)
                        {
                            // After that much time away from a surface, the push toward the
                            // surface from hit_plane is dropped and it travels straight along
                            // m_baseDir.
                            this.Actor.Velocity = m_baseDir * m_baseSpeed;
                        }
                    }

                    // ジャンプ動き
                    this.Actor.IsGround = false;

                    // One turn per second at speed 5, so avatar 1 spins once a second and avatar 2
                    // (speed 15) three times a second.
                    this.Skeleton.RootTransformObj.m_rot.X += 360.0f * elapsed * (m_baseSpeed / 5);

                }
                else if (this.Actor.AvatarID == 3)
                {
                    // くりくり

                    // 角度に応じて回転方面を決める
                    if (this.Actor.Velocity.X > 0)
                    {
                        // The model faces 90 while moving toward +X and 270 otherwise, including
                        // when X is zero.
                        this.Skeleton.RootTransformObj.m_rot.Y = 90;
                    }
                    else
                    {
                        this.Skeleton.RootTransformObj.m_rot.Y = 90 + 180;
                    }
                    this.Skeleton.RootTransformObj.m_rot.X += 360.0f * elapsed;

                    // Avatar 3 breaks blocks at its own position every update; it does not die
                    // from doing so.
                    break_block(Actor.Position, Actor, isSetCurrentPosZ:true);

                }
                else
                {
                    // ハテてブロック

                    // 角度に応じて回転方面を決める
                    if (this.Actor.Velocity.X > 0)
                    {
                        this.Skeleton.RootTransformObj.m_rot.Y = 90;
                    }
                    else
                    {
                        this.Skeleton.RootTransformObj.m_rot.Y = 90 + 180;
                    }

                    this.Skeleton.RootTransformObj.m_rot.X += 360.0f * elapsed;

                }
            }

            // ループする
            if (ActiveAction.IsLoop == true)
            {
                // 終了フレームを越える秒数(とりあえずTotalFrameの三倍くらいバカみたいにループできるようにしておく)
                while (this.Actor.Frame > ActiveAction.TotalFrame) this.Actor.Frame -= ActiveAction.TotalFrame;
            }
        }

        public override void dead()
        {
            // dead() gives it the Stand action, puts it on layer 1 and launches it up and toward
            // -Z at 10 each; update_action then handles the fall and fade.
            this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Stand);
            this.Actor.CurrentPosZ = 1;

            // 飛ばす
            Vector3 vel = Vector3.Zero;
            vel.Y = 10;
            vel.Z = -10;
            this.Actor.Velocity = vel;

            m_removeCount = 0;
            m_isDead = true;
        }

        public override void hit_plane_actor(Plane plane, Vector3 hitPos,
            ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Actor target)
        {
            // Avatar 0 dies on its first contact with any surface.
            if (this.Actor.AvatarID == 0)
            {
                if (m_isDead == false)
                {
                    this.dead_flag(true);
                }
            }
            else
            {
                if (target != null)
                {
                    // Hits with no target actor are ignored; otherwise the hit is handled as a
                    // plain surface hit using the target's position.
                    this.hit_plane(plane, hitPos, coliRay, elapsed, planeVel, target.Position);
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            if (m_isDead == false)
            {
                if (this.Actor.AvatarID == 1 ||
                    this.Actor.AvatarID == 2)
                {
                    // とげ
                    this.Actor.IsGround = true;
                    Matrix rotMatrix = Matrix.CreateRotationZ((float)(Math.PI / 2));
                    // The surface normal is turned 90 degrees about Z: a floor normal (0,1,0)
                    // becomes (-1,0,0), so on a floor the actor heads toward -X.
                    m_baseDir = Vector3.TransformNormal(plane.Normal, rotMatrix);
                    if (m_prioDir.Length() > 0.01f)
                    {
                        m_baseDir = m_prioDir;
                    }
                    // Subtracting 1.5 times the normal presses the actor into the surface: on a
                    // floor at speed 5 this gives (-5,-7.5,0), which keeps it attached as it
                    // rounds corners.
                    this.Actor.Velocity = (m_baseDir -(plane.Normal * 1.5f)) * m_baseSpeed;

                    break_block(Actor.Position, Actor, isSetCurrentPosZ: true);
                    hit_plane_move_pos(plane, coliRay, elapsed, planeVel);

                    // Touching a surface restarts the free-travel timer that update_action checks.
                    m_groundTime = 0;
                }
                else if (this.Actor.AvatarID == 3)
                {
                    // くりくり
                    float dot = Vector3.Dot(Actor.Velocity, plane.Normal);
                    // Mirror reflection about the plane: falling at (5,-5,0) onto a floor gives
                    // (5,5,0), which is then rescaled to speed 5, about (3.54,3.54,0).
                    Vector3 bounceDir = Actor.Velocity - plane.Normal * dot * 2;
                    bounceDir.Normalize();
                    this.Actor.Velocity = bounceDir * m_baseSpeed;
                    hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
                }
                else
                {
                    // ハテ

                    Vector3 dir = Actor.Velocity;
                    dir.Normalize();

                    Vector3 breakPos = Actor.Position;
                    int ret = break_block(breakPos, Actor, isSetCurrentPosZ: true);

                    // When the first break returns 0 or 4, a second try is made 2.5 units ahead
                    // along the direction of travel, the same distance as BBoxSize.
                    if (ret == 0 || ret == 4)
                    {
                        breakPos = Actor.Position + (dir * 2.5f);
                        ret = break_block(breakPos, Actor, isSetCurrentPosZ: true);
                    }

                    switch (ret)
                    {
                        case 0:
                        case 4:
                            break;

                        // Any other result from the break kills the actor and plays the bound cue.
                        default:
                            if (m_isDead == false)
                            {
                                this.dead_flag(true);
                                GameSound.PlayCue(SoundTrack.Bound01);
                            }
                            break;
                    }

                }
            }
            else
            {
                // Only near-flat floors (normal Y above 0.8, within about 37 degrees of up) bounce
                // a falling corpse.
                if (plane.Normal.Y > 0.8f)
                {
                    if (this.Actor.VelocityY < 0)
                    {
                        float dot = Vector3.Dot(Actor.Velocity, plane.Normal);
                        // Removing 1.5 times the normal component turns a fall at -20 on a flat
                        // floor into a rebound at 10.
                        Actor.Velocity = Actor.Velocity - plane.Normal * dot * 1.5f;
                    }
                }

                // Every surface hit while dead also moves the actor back out of the surface.
                hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
            }
        }

        /// <summary>
        /// The break effect and sound play for every missile hit, and true is always returned; only
        /// avatar 0 and ids above 3 are killed by missiles.
        /// </summary>
        public override bool hit_missile(Missile m)
        {
            // ブロック破壊再生
            ModelEffectNode breakEffect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);

            GameSound.PlayCue(SoundTrack.BrakeBlock);
            breakEffect.AddParticle(m.Position, Vector3.Zero);

            if(this.Actor.AvatarID == 1 || this.Actor.AvatarID == 2 || this.Actor.AvatarID == 3)
            {
                // とげと
                return true;
            }

            this.dead_flag();
            return true;
        }

        public override bool isAttack()
        {
            return m_isAttack;
        }

        /// <summary>
        /// Kills the actor once and plays the star effect at the corner of its map cell rather than
        /// at its exact position.
        /// </summary>
        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            if (m_isDead == false)
            {
                this.dead_flag();

                // マップ座標
                StageMapDrawable stageMap = this.Actor.Scene.StageMap;
                int mapX, mapY, mapZ;
                stageMap.get_position(this.Actor.Position, out mapX, out mapY, out mapZ);


                // ズレを補正する
                Vector3 calcPos = stageMap.Offset;
                // The map cell is turned back into world space: with Offset zero, UnitSize
                // (2.5,2.5,2.5) and cell (3,1,2), the effect goes to (7.5,2.5,5).
                calcPos.X += stageMap.UnitSize.X * mapX;
                calcPos.Y += stageMap.UnitSize.Y * mapY;
                calcPos.Z += stageMap.UnitSize.Z * mapZ;

                GameSound.PlayCue(SoundTrack.Bound01);

                ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
                if (node != null)
                {
                    for (int i = 0;i<1;i++)
                    {
                        node.AddParticle(calcPos, Vector3.Zero);
                    }
                }
            }
            // Returns true whether or not the actor was already dead.
            return true;
        }
        public override bool IsEnemy
        {
            get { return true; }
        }

        public override int SCORE
        {
            get
            {
                // Avatar 0 is worth 100 points and every other avatar 500.
                if (this.Actor.AvatarID == 0)
                {
                    return 100;
                }

                return 500;
            }
        }
        public override int HasCoinNum
        {
            get
            {
                // Only actors on layer 2 can carry a coin: a draw of 0 from Next(2) gives one
                // coin, and any other draw gives none.
                if (this.Actor.CurrentPosZ == 2)
                {
                    switch (LaGraphic.random.Next(2))
                    {
                        case 0:
                            return 1;
                        default:
                            return 0;
                    }
                }
                return 0;
            }
        }
    }
}
