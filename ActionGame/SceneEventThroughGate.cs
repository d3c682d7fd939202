/*
 * Plays the scripted sequence when the player passes through the gate held by an
 * ActionControlTobira actor. start_proc finds that actor and disables player input. It makes the
 * player immune to damage, hands off the camera, plays a jingle and kills the visible enemies.
 * update_proc then steps m_step forward using m_time and m_position. In order, it waits after a
 * Red-avatar revert, points the camera at the gate, pauses, starts a run, walks the player into
 * the gate and slides them sideways until end is called. end_proc then resets the BGM volume and
 * the player's velocity.
 */
using System;
using LaSys;
using LaSys.ModelEffect;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    public class SceneEventThroughGate : SceneEvent
    {
        /// <summary>
        /// If several actors carry ActionControlTobira, the last one found wins.
        /// </summary>
        private Actor m_actorTobira;
        /// <summary>
        /// Step values: -2 is the Red-avatar delay, -1 is the camera setup, 0 is the pause, 1 waits
        /// for Stand, and 2 is the walk and slide.
        /// </summary>
        private int m_step;
        /// <summary>
        /// Seconds spent in the current step. It is reset to 0 on each step change.
        /// </summary>
        private float m_time;
        /// <summary>
        /// Walk progress in step 2, rising by 3 per second.
        /// </summary>
        private float m_position;
        private float m_blockTime;
        private int m_createBlock;
        private int m_makeBlock;
        /// <summary>
        /// The player's position when the event starts. The walk blends from here toward the gate
        /// line.
        /// </summary>
        private Vector3 m_prevPos = Vector3.Zero;

        public SceneEventThroughGate(Scene scene)
            : base(scene)
        {

        }
        //メッセージを出すタイミング
        public bool IsMessageTiming
        {
            get
            {
                // Becomes true once the camera has moved, that is, from step 0 onward.
                if (m_step > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public override void start_proc()
        {
            foreach (Actor actor in Scene.Actors)
            {
                ActionControlTobira ctrl = actor.ActionControl as ActionControlTobira;
                if (ctrl != null)
                {
                    m_actorTobira = ctrl.Actor;
                    // Every gate actor found gets m_isAttack set, not only the one kept.
                    ctrl.m_isAttack = true;

                }
            }

            m_step = -1;
            m_time = 0;
            m_position = 0;
            m_blockTime = 0;
            m_createBlock = 0;
            m_makeBlock = 0;
            m_prevPos = Scene.ActiveActor.Position;

            Scene.ActiveActor.IsInputEnable = false;
            Scene.ActiveActor.DamageCount = 1000;//ダメージを受けないように

            ActionControlPerson pc = Scene.ActiveActor.ActionControl as ActionControlPerson;
            // A Red avatar plays RedDead, goes back to its previous avatar ID, bursts two heart
            // particles and scores 2000. Step -2 then adds a one-second delay before the normal
            // sequence. Its collision and action control are turned off later, in step -1.
            if (Scene.ActiveActor.AvatarID == (int)EPlayerAvatarID.Red)
            {
                Actor actor = Scene.ActiveActor;
                actor.shift(actor.get_action("RedDead"));
                actor.ModifyAvatarID = actor.PrevAvatarID;
                ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakHeart);
                if (effect != null)
                {
                    effect.AddParticle(actor.Position + Vector3.Up * 3, Vector3.Zero);
                    effect.AddParticle(actor.Position + Vector3.Up * 7, Vector3.Zero);
                }
                m_step = -2;

                actor.Scene.add_score(1000 * 2, actor.Center + Vector3.Up * 5);
            }
            else
            {
                Scene.ActiveActor.shift(pc.get_action(ActionControl.EActionID.Stand));
                Scene.ActiveActor.IsCollide = false;
                Scene.ActiveActor.IsActionControl = false;
            }

            Scene.ActiveActor.Velocity = Vector3.Zero;


            Scene.GameCamera.CameraControl = false;

            GameSound.StopAll();
            GameSound.PlayCue(SoundTrack.BGM_Jingle);
            //敵モンスターは死んでしまう
            foreach (Actor actor in Scene.Actors)
            {
                if (actor.Visibility && actor.Group == Actor.EGroup.Enemy)
                {
                    if (actor.ActionControl != null)
                    {
                        actor.ActionControl.dead_flag(true);
                    }
                }
            }


        }
        public override void update_proc(float elapsed)
        {
            StageMapDrawable map = Scene.StageMap;
            ActionGameCamera camera = Scene.GameCamera;
            ActionControlPerson pc = Scene.ActiveActor.ActionControl as ActionControlPerson;

            if (map != null)
            {
                Vector3 pos = m_actorTobira.Position;
                // The gate line sits 1.5 map units past the map's Z offset. For example, Offset.Z
                // 0 and UnitSize.Z 4 give Z 6.
                pos.Z = map.Offset.Z + map.UnitSize.Z * 1.5f;
                // A footstep plays whenever the frame after either foot mark is crossed this
                // update. The previous frame is estimated as Frame minus elapsed times 60.
                if (pc.Actor.ActiveAction.check(
                    (int)EPlayer.FrameR + 1,
                    pc.Actor.Frame - elapsed * 60,
                    pc.Actor.Frame
                    ) ||
                    pc.Actor.ActiveAction.check(
                    (int)EPlayer.FrameL + 1,
                    pc.Actor.Frame - elapsed * 60,
                    pc.Actor.Frame
                    ))
                {
                    GameSound.PlayCue(SoundTrack.Foot);
                }

                switch (m_step)
                {
                    case -2:
                        m_time += elapsed;
                        if (m_time > 1)
                        {
                            m_step = -1;
                            m_time = 0;
                        }
                        break;

                    case -1:
                        m_time += elapsed;
                        // The threshold is tiny, so at 60 fps this step usually passes on its
                        // first update.
                        if (m_time > 0.01f)
                        {
                            Scene.ActiveActor.IsCollide = false;
                            Scene.ActiveActor.IsActionControl = false;
                            Scene.ActiveActor.Velocity = Vector3.Zero;


                            camera.Target = m_actorTobira;
                            camera.change_target(2.0f, 0, 2.0f, 0, 2.0f, 0, 2.0f, 0);
                            Vector3 p = m_actorTobira.Position;
                            p.Y += 5;
                            p.Z += -5;
                            // The camera looks at a point 5 above the gate and 5 back along Z.
                            camera.TargetPos = p;


                            m_step = 0;
                            m_time = 0;
                        }
                        break;
                    case 0:
                        m_time += elapsed;
                        if (m_time > 1)
                        {
                            m_step = 1;
                            m_time = 0;
                        }
                        break;
                    case 1:
                        m_time += elapsed;

                        // Waits until the player's active action is the Stand action, then starts
                        // Run.
                        if (Scene.ActiveActor.ActiveAction == pc.get_action(ActionControl.EActionID.Stand))
                        {
                            m_step = 2;
                            m_time = 0;
                            Scene.ActiveActor.shift(pc.get_action(ActionControl.EActionID.Run));
                        }
                        break;

                    case 2:
                        //ブロックにめり込まないように歩く
                        {
                            m_time += elapsed;
                            m_position += elapsed * 3;
                            if (m_position < 2)
                            {
                                // For the first 2/3 second (m_position below 2), the position
                                // blends from m_prevPos to a target moving along Vector3.Forward,
                                // which is -Z. The blend reaches 1 at 1/3 second. With the example
                                // values above, the target's Z is 6 at m_position 0.5 and 0 at
                                // m_position 2, which is exactly where the slide begins.
                                float t = Math.Min(m_position * 1, 1);
                                Vector3 dir = Vector3.Forward;
                                Scene.ActiveActor.Position = m_prevPos * (1 - t) + (pos + dir * ((m_position - 0.5f) * map.UnitSize.Z)) * t;
                                //回転補正
                                float dr = elapsed * 600;
                                // The root Y rotation eases toward 0 at 600 per second.
                                Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y = FloatUtil.to_near(Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y, 0, dr);
                            }
                            else if (m_time < 3)
                            {
                                // The slide moves the player sideways at 3 map units per second
                                // until m_time reaches 3 seconds, about 2.33 seconds in all. The
                                // gate matrix's Right.X sign picks -X with a turn toward 90, or +X
                                // with a turn toward -90.
                                float t = m_position - 2;//左にスライド
                                Vector3 dir = Vector3.Forward;
                                Vector3 dir2 = Vector3.Left;


                                if (m_actorTobira.Matrix.Right.X > 0)
                                {
                                    Scene.ActiveActor.Position = pos + dir * (1.5f * map.UnitSize.Z) + dir2 * (t * map.UnitSize.X);
                                    //回転補正
                                    float dr = elapsed * 600;
                                    Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y = FloatUtil.to_near(Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y, 90, dr);
                                }
                                else
                                {
                                    Scene.ActiveActor.Position = pos + dir * (1.5f * map.UnitSize.Z) - dir2 * (t * map.UnitSize.X);
                                    //回転補正
                                    float dr = elapsed * 600;
                                    Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y = FloatUtil.to_near(Scene.ActiveActor.Skeleton.RootTransformObj.m_rot.Y, -90, dr);
                                }
                            }
                            else
                            {
                                //ブロックにめり込まないように歩く終わり

                                end();
                            }
                        }
                        break;
                }

            }
        }
        protected override void end_proc()
        {
            // Only the BGM volume and the player's velocity are reset here. Input, collision and
            // action control are left as the event set them.
            GameSound.SoundManager.BGMVolume = 1;
            Scene.ActiveActor.Velocity = Vector3.Zero;
        }
    }
}
