/*
 * Tests run an actor's motion on the game's thread. with_actor builds an actor with a created
 * skeleton and with collisions and input off, hands it to the test body, and releases it even when
 * the body throws. step advances the actor one tick by updating its info and then its motion. One
 * test counts how often a frame event fires while a motion loops. The other checks the blend that
 * shift makes from a held pose into a new motion.
 */
using System;
using ActionGame;
using LaSys;
using Microsoft.Xna.Framework;
using Xunit;

namespace SyriVo.Tests
{
    public class MotionTests
    {
        /// <summary>
        /// Counts each update in which the active action's check of frame 29, against the previous
        /// and current frames, succeeds.
        /// </summary>
        private class EventCounter : ActionControl
        {
            public int m_fired;

            public override void update_action(float prevFrame, float curFrame, float elapsed)
            {
                if (Actor.ActiveAction.check(29, prevFrame, curFrame))
                {
                    m_fired++;
                }
            }
        }

        /// <summary>
        /// A player-like actor on the game's thread (its editor icon needs the graphics device).
        /// </summary>
        private static void with_actor(Action<Actor> body)
        {
            GameHost.Run(() =>
            {
                GameHost.frames_until(() => LaGraphic.graphics_device != null);
                Actor actor = new Actor("MotionTests", null, -1, -1, "char/girl", "");
                actor.Skeleton = SkeletonAvatar.create_skeleton();
                actor.IsCollide = false;
                actor.IsInputEnable = false;
                try
                {
                    body(actor);
                }
                finally
                {
                    // Release runs in finally so that a failed assertion still frees the actor
                    // before the game thread moves on.
                    actor.release();
                }
            });
        }

        private static void step(Actor actor, float elapsed)
        {
            actor.update_info(null, elapsed, false);
            actor.update_motion(false);
        }

        [Fact]
        public void LoopingActionFiresItsFrameEventOncePerPassOfItsMotion()
        {
            with_actor(actor =>
            {
                EventCounter control = new EventCounter { Actor = actor };
                actor.ActionControl = control;
                ActionNode run = new ActionNode(null);
                run.Motion = new LBXMotionList()["RUN_LOOP_SLOW"];
                run.IsLoop = true;
                run.FrameEvents.Add(new FrameEvent(29, 29));
                actor.shift(run);

                // At 1/60 s a step, the 120 steps are expected to end at frame 20 of a later pass.
                // That pass stops short of frame 29, so the event should have fired on one pass
                // only.
                for (int i = 0; i < 120; i++)
                {
                    step(actor, 1.0f / 60.0f);
                }

                Assert.Equal(1, control.m_fired);
                Assert.Equal(20.0f, actor.Frame, 3);
            });
        }

        [Fact]
        public void ShiftBlendsFromTheLastPoseIntoTheNewMotion()
        {
            with_actor(actor =>
            {
                LBXMotionList motions = new LBXMotionList();
                ActionNode stand = new ActionNode(null);
                stand.Motion = motions["SILVA_KAMAE"];
                stand.IsLoop = true;
                ActionNode jump = new ActionNode(null);
                jump.Motion = motions["JUMP"];
                jump.ShiftBlend = 8;
                actor.shift(stand);
                step(actor, 1.0f / 60.0f);

                // Motions pose the standard-size change body, which the avatar copies.
                LaSkeleton body = ((LaSkeleton)actor.Skeleton).change_body;
                Vector3 rest = body.get_local_matrix(6).Translation;
                // Bone 6 is turned 90° about Y and lifted 4 units, giving the blend a start pose
                // that clearly differs from the motion's own.
                body.set_local_matrix(6, Matrix.CreateRotationY(MathHelper.PiOver2) * Matrix.CreateTranslation(rest + Vector3.Up * 4));
                actor.shift(jump);
                step(actor, 2.0f / 60.0f);

                // Two of the eight blend frames: a quarter of the way from the held pose to the rest pose.
                Matrix local = actor.Skeleton.get_local_matrix(6);
                // The 4-unit lift shrinks to 4 × 0.75 = 3, and the 90° turn to 67.5°. A Y rotation
                // by that angle has the Right vector (cos, 0, −sin).
                Assert.Equal(rest.Y + 3.0f, local.Translation.Y, 3);
                float angle = MathHelper.PiOver2 * 0.75f;
                Assert.Equal((float)Math.Cos(angle), local.Right.X, 3);
                Assert.Equal(-(float)Math.Sin(angle), local.Right.Z, 3);
            });
        }
    }
}
