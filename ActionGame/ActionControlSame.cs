/*
 * Runs a timed pursuer that is parked hidden at first and placed behind the scene's
 * ActionControlTobira on its first update. It then counts time against a limit chosen by the stage
 * mode, and once that time runs out it swims straight at actor "actor0", getting faster. Surface
 * hits take away part of its velocity toward the surface, and dead() starts a fall and fade over
 * 30 updates, after which it is switched off.
 */
using System;
using System.Linq;
using LaSys;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    public class ActionControlSame : ActionControl
    {
        /// <summary>
        /// Each entry works out to seconds: 180, 180, 120, then 60 for the last four; TimeLimit
        /// picks one by stage mode.
        /// </summary>
        float[] s_afTimeLimit = new float[]{
            (float)3 * 60 * 60/60
            ,(float)3 * 60 * 60/60
            ,(float)2 * 60 * 60/60
            ,(float)1 * 60 * 60/60
            ,(float)1 * 60 * 60/60
            ,(float)1 * 60 * 60/60
            ,(float)1 * 60 * 60/60
        };

        float m_time;
        Actor m_target;

        /// <summary>
        /// Counts updates since time ran out; it is not reset in this class, so the cue plays only
        /// on the first of them.
        /// </summary>
        int m_count;

        ActionControlTobira m_tobiraAC;

        bool m_isDead;
        public int m_removeCount;


        public float Time
        {
            get { return m_time; }
        }

        public float TimeLimit
        {
            get
            {
                // StageMode is used directly as an index, so it must be between 0 and 6.
                return s_afTimeLimit[(int)this.Actor.Scene.StageMode];
            }
        }

        public float LeftTime
        {
            get
            {
                // Clamped at zero: with a 60 s limit and m_time 75, LeftTime is 0, not -15.
                float time = Math.Max(0, this.TimeLimit - m_time);
                return time;
            }
        }


        public ActionControlSame()
        {

        }

        public override void init_after()
        {
            this.Actor.ActiveAction = this.Actor.ActionControl.get_action(ActionControl.EActionID.Attack);

            this.Actor.IsActionControl = true;
            this.Actor.Visibility = false;
            this.Actor.IsCollide = true;
            // The target is looked up once here; update_action assumes it was found.
            m_target = this.Actor.Scene.find_actor("actor0");
            m_time = 0;
            // Parked 500 units along Forward (-Z), hidden, until the first update moves it.
            this.Actor.Position = Vector3.Forward * 500;

            this.Actor.Velocity = Vector3.Zero;

            // A mask of 0 means it collides with no blocks, so it passes through them.
            this.Actor.HitBlockFlag = 0;

            this.Actor.AttachContext.Alpha = 1.0f;
        }

        public override void appear(Vector3 pos, Vector3 vel)
        {
            // 位置を算出する
            this.Actor.Position = pos;
            this.Actor.Velocity = vel;


            this.Actor.Visibility = true;

            // 現在位置
            this.Actor.CurrentPosZ = 2;

            m_time = 0;

            // スキンを再計算する
            this.Actor.Skeleton.calc_char_scaling_matrix();

            // 当たり判定を再計算する
            this.Actor.Collision.start(this.Actor.Position, this.Actor.Matrix);
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            if (m_isDead)
            {
                // Falls at 70 per second squared, capped at 50, fading out over 30 frames.
                this.Actor.VelocityY = Math.Max(-50, this.Actor.Velocity.Y - (elapsed * 70));
                m_removeCount++;

                int vanishStartCount = 30;
                this.Actor.AttachContext.Alpha = 1.0f - (float)m_removeCount / vanishStartCount;
                if (m_removeCount > vanishStartCount)
                {
                    this.Actor.IsActionControl = false;
                    this.Actor.Visibility = false;
                    this.Actor.IsCollide = false;
                }
                return;
            }

            if (!this.Actor.Visibility)
            {
                // With the stage it comes out to wait behind the gate, past the back of the
                // stage; appear starts the clock.
                m_tobiraAC = this.Actor.Scene.Actors.Select(a => a.ActionControl).OfType<ActionControlTobira>().First();
                this.appear(m_tobiraAC.Actor.Position + Vector3.Backward * 10, Vector3.Zero);
            }

            m_time += elapsed;

            if (this.LeftTime <= 0)
            {
                // Time is up: it swims at the player through blocks, at 10 units per second and
                // one faster each second over the limit, up to 30. The first frame plays its cue.
                if (m_count == 0)
                {
                    GameSound.PlayCue(SoundTrack.Same);
                }
                m_count++;

                Vector3 dir = m_target.Position + Vector3.Up * 2.5f - this.Actor.Position;
                dir.Normalize();
                // Speed reaches the cap of 30 once 20 seconds have passed beyond the limit; for
                // example, 5 seconds over gives 15.
                this.Actor.Velocity = dir * Math.Min(30, 10 + (m_time - this.TimeLimit));

                // Faces the way it swims.
                this.Skeleton.RootTransformObj.m_rot.Y = this.Actor.Velocity.X > 0 ? 90 : 270;
            }
        }


        public override void dead()
        {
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

        /// <summary>
        /// Only a forced kill has any effect; dead_flag(false) does nothing here.
        /// </summary>
        public override void dead_flag(bool force)
        {
            if (force == true)
            {
                this.dead();
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos,
            ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            float dot = Vector3.Dot(Actor.Velocity, plane.Normal);

            // Removes 1.5 times the velocity toward the surface: hitting a floor at (0,-10,0)
            // leaves (0,5,0), a weaker rebound.
            this.Actor.Velocity = this.Actor.Velocity - plane.Normal * dot * 1.5f;

            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }
    }
}
