/*
 * Drives a spike enemy that sits on a stage voxel map. Avatars 0 and 2 fill empty cells in a
 * five-cell row across the actor's right axis when they start, and dead() clears that row again.
 * Avatar 1 instead floats toward a target cell. m_action runs the states: 0 rests, 1 attacks, 5
 * falls and fades out until the actor is switched off. update_action eases morph weight 1 open or
 * closed into m_shapeWeightValue, and update_scene copies those values onto the model, so the look
 * changes only once both have run.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class ActionControlTgee : ActionControl
    {
        /// <summary>
        /// True from the start of an attack until Stand is active again; isAttack() returns it and
        /// it drives the spike weight.
        /// </summary>
        bool m_isAttack = false;
        /// <summary>
        /// Rest time in state 0, scaled by AttackSpeed; set back to zero when an attack ends.
        /// </summary>
        float m_time;

        ShapeWeight m_shapeWeight = null;
        /// <summary>
        /// Target morph weights, one per model weight. Stays null when the model or its ShapeWeight
        /// is missing, which turns off both the easing and the copy.
        /// </summary>
        float[] m_shapeWeightValue;

        Vector3 m_targetPos = new Vector3();
        /// <summary>
        /// Layer index of avatar 1's target; 9 gives a target Y of Offset.Y + 9 * UnitSize.Y.
        /// </summary>
        int m_targetHeight;

        /// <summary>
        /// 0 resting, 1 attacking, 5 dying; any other value runs no state logic.
        /// </summary>
        int m_action;
        /// <summary>
        /// Counts update_action calls since dead(), and drives the fade.
        /// </summary>
        int m_removeCount;

        /// <summary>
        /// Indexed by (int)StageMode, so each stage mode needs an entry; seven are listed, and a
        /// mode past the end would throw.
        /// </summary>
        float[] s_afAttackSpeed = new float[]{
		    1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f
	    };

        public float AttackSpeed { get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; } }

        /// <summary>
        /// Scales the 2-second rest: modes 0 and 1 rest 4 s, mode 2 rests 3 s, and modes 3 to 6
        /// rest 2 s.
        /// </summary>
        float[] s_afIntervalRatio = new float[]{
		    2.0f, 2.0f, 1.5f, 1.0f, 1.0f, 1.0f, 1.0f
	    };

        public float IntervalRatio { get { return s_afIntervalRatio[(int)Actor.Scene.StageMode]; } }

        public int m_dir = -1;

        public ActionControlTgee()
        {
        }

        public override void init_after()
        {
            Actor.AttachContext.Alpha = 1.0f;
            Actor.HP = 1;
            StageMapDrawable map = Actor.Scene.StageMap;
            if (map != null)
            {
                switch (Actor.AvatarID)
                {
                    case 0:
                        {
                            // x - 2 runs from -2 to 2, which gives five cells centred on the actor
                            // along Matrix.Right.
                            for (int x = 0; x < 5; x++)
                            {
                                Vector3 pos = Actor.Position + Actor.Matrix.Right * map.UnitSize.X * (x - 2);
                                Vector3 offset = map.Offset;
                                offset -= map.UnitSize * 0.5f;
                                // Moving the offset back by half a unit makes the truncating cast
                                // pick the nearest cell. With Offset.X 0 and UnitSize.X 10, pos.X
                                // 14 gives (14 + 5) / 10 = 1.9, which is cell 1, and 16 gives 2.1,
                                // which is cell 2.
                                int px = (int)((pos.X - offset.X) / map.UnitSize.X);
                                int py = (int)((pos.Y - offset.Y) / map.UnitSize.Y);
                                int pz = (int)((pos.Z - offset.Z) / map.UnitSize.Z);
                                // Only empty cells are filled, so existing terrain is never
                                // overwritten with MAP_BLOCK_4.
                                if (map.get(px, py, pz) == (int)StageMapDrawable.MapStateType.MAP_BLOCK_0)
                                {
                                    map.set(px, py, pz, (int)StageMapDrawable.MapStateType.MAP_BLOCK_4);
                                }
                            }
                        }
                        break;
                    case 1:
                        {
                            m_targetHeight = 9;

                            m_targetPos.X = Actor.Position.X;
                            m_targetPos.Y = map.Offset.Y + map.UnitSize.Y * m_targetHeight;
                            // Target X stays at the spawn X, and target Z is map layer 1.
                            m_targetPos.Z = map.Offset.Z + map.UnitSize.Z * 1;
                        }
                        break;
                    case 2:
                        {
                            // Fills the row the same way as avatar 0.
                            for (int x = 0; x < 5; x++)
                            {
                                Vector3 pos = Actor.Position + Actor.Matrix.Right * map.UnitSize.X * (x - 2);
                                Vector3 offset = map.Offset;
                                offset -= map.UnitSize * 0.5f;
                                int px = (int)((pos.X - offset.X) / map.UnitSize.X);
                                int py = (int)((pos.Y - offset.Y) / map.UnitSize.Y);
                                int pz = (int)((pos.Z - offset.Z) / map.UnitSize.Z);
                                if (map.get(px, py, pz) == (int)StageMapDrawable.MapStateType.MAP_BLOCK_0)
                                {
                                    map.set(px, py, pz, (int)StageMapDrawable.MapStateType.MAP_BLOCK_4);
                                }
                            }
                        }
                        break;
                }
            }
            Actor.Velocity = Vector3.Zero;
            // Shifts only when Stand isn't already active, so Stand isn't restarted.
            if (ActiveAction != get_action(ActionControl.EActionID.Stand))
            {
                Actor.shift(get_action(ActionControl.EActionID.Stand));
            }

            int digX, digY, digZ;
            // Without a StageMap, as above, no cell is read and the layer stays as it is.
            if (map != null)
            {
                map.get_position(Actor.Position, out digX, out digY, out digZ);
                // CurrentPosZ starts as the map layer of the spawn position.
                Actor.CurrentPosZ = digZ;
            }

            AtModel Model = Actor.AttachContext.find_model("model/teki_y01");
            if (Model != null)
            {
                m_shapeWeight = Model.ShapeWeight;
            }

            if (m_shapeWeight != null)
            {
                // Line-symmetry interpolation with weight 1 at zero starts the model with its
                // spikes shut.
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                m_shapeWeight.m_weight[1].Value = 0.0f;

                // All targets start at zero, and only index 1 is changed after this.
                m_shapeWeightValue = new float[m_shapeWeight.m_weight.Count];
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeightValue[i] = 0.0f;
                }
            }
        }

        public override void update_scene()
        {
            // init_after creates m_shapeWeightValue whenever it sets m_shapeWeight, so the array
            // exists whenever this loop runs.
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
            if (m_action == 5)
            {
                // Falls at 70 per second squared, capped at 50, fading out over 30 frames.
                Actor.VelocityY = System.Math.Max(-50.0f, Actor.Velocity.Y - elapsed * 70.0f);
                m_removeCount++;
                // Alpha falls in a straight line: 0.5 after 15 calls, 0 after 30. The actor is
                // switched off on the 31st call, when the count passes 30.
                Actor.AttachContext.Alpha = 1.0f - m_removeCount / 30.0f;
                if (m_removeCount > 30)
                {
                    Actor.IsActionControl = false;
                    Actor.Visibility = false;
                    Actor.IsCollide = false;
                }
                // Returning here skips the avatar and attack logic for the whole death fade.
                return;
            }

            switch (Actor.AvatarID)
            {
                case 1:
                    {
                        // Floats to its target cell at 10 units per second.
                        Vector3 move = m_targetPos - Actor.Position;
                        if (move.Length() > elapsed * 10.0f)
                        {
                            // Clamping the step stops it from overshooting. At elapsed 0.016 a
                            // step is at most 0.16 units, and any gap shorter than that is closed
                            // in one move.
                            move = Vector3.Normalize(move) * elapsed * 10.0f;
                        }
                        Actor.Position += move;

                        int digX, digY, digZ;
                        // This needs a StageMap; here it isn't checked for null.
                        Actor.Scene.StageMap.get_position(Actor.Position, out digX, out digY, out digZ);
                        Actor.CurrentPosZ = digZ;
                    }
                    break;
                case 2:
                    // All five spikes stay out.
                    if (ActiveAction != Actor.get_action("Attack2"))
                    {
                        Actor.shift(Actor.get_action("Attack2"));
                        m_isAttack = true;
                        // Going to state 1 hands over to case 1 below, which ends the attack once
                        // Stand is active.
                        m_action = 1;
                    }
                    break;
            }

            switch (m_action)
            {
                case 0:
                    // Rests 2 seconds times IntervalRatio, then the spikes run along the row.
                    m_time += elapsed * AttackSpeed;
                    // With AttackSpeed 1 in StageMode 2, the attack starts once m_time passes 3.0.
                    if (m_time > 2.0f * IntervalRatio)
                    {
                        Actor.shift(get_action(ActionControl.EActionID.Attack));
                        GameSound.PlayCue(SoundTrack.Needle);
                        m_isAttack = true;
                        m_action = 1;
                    }
                    break;
                case 1:
                    // The Attack motion hands back to Kamae when it ends.
                    if (ActiveAction == get_action(ActionControl.EActionID.Stand))
                    {
                        // Clearing m_isAttack lets the spike weight close, and restarts the rest
                        // timer.
                        m_isAttack = false;
                        m_time = 0.0f;
                        m_action = 0;
                    }
                    break;
            }

            // At elapsed 0.016 the weight opens by 0.32 a frame, so it is fully open in four
            // frames, but it takes a full second to close.
            if (m_shapeWeightValue != null)
            {
                // Spikes open at 20 per second while attacking and close at 1 per second.
                m_shapeWeightValue[1] = m_isAttack ?
                    System.Math.Min(1.0f, m_shapeWeightValue[1] + elapsed * 20.0f * AttackSpeed) :
                    System.Math.Max(0.0f, m_shapeWeightValue[1] - elapsed * 1.0f);
            }
        }

        public override bool hit_missile(Missile m)
        {
            // Every missile breaks here with a BrakeStar effect at its position and the BrakeBlock
            // cue; it returns true, and nothing on the actor changes.
            ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            effect.AddParticle(m.Position, Vector3.Zero);
            return true;
        }

        public override void dead()
        {
            StageMapDrawable map = Actor.Scene.StageMap;
            // Forces Stand, moves the actor to layer 1 and pushes it with Y 30 and Z -10, which
            // the state 5 gravity then pulls down.
            Actor.ActiveAction = Actor.ActionControl.get_action(ActionControl.EActionID.Stand);
            Actor.CurrentPosZ = 1;
            Actor.HP = 0;
            Vector3 vel = Vector3.Zero;
            vel.Y = 30.0f;
            vel.Z = -10.0f;
            Actor.Velocity = vel;

            m_action = 5;
            m_removeCount = 0;
            m_time = 0.0f;

            // Clears the row from the current position with no check on the cells. It matches the
            // row init_after filled only if the actor hasn't moved. This needs a StageMap.
            for (int x = 0; x < 5; x++)
            {
                Vector3 pos = Actor.Position + Actor.Matrix.Right * map.UnitSize.X * (x - 2);
                Vector3 offset = map.Offset;
                offset -= map.UnitSize * 0.5f;
                int px = (int)((pos.X - offset.X) / map.UnitSize.X);
                int py = (int)((pos.Y - offset.Y) / map.UnitSize.Y);
                int pz = (int)((pos.Z - offset.Z) / map.UnitSize.Z);
                map.set(px, py, pz, 0);
            }
            map.ModifyInstanceDrawPart = true;
        }

        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            return false;
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
        }

        public override bool isAttack()
        {
            return m_isAttack;
        }

        public override bool IsEnemy
        {
            get { return true; }
        }

        public override int SCORE
        {
            get { return 5000; }
        }

        public override int HasCoinNum
        {
            get
            {
                // Rolled again on each read: 10, 5 or 0 coins, each with the same odds, so two
                // reads can differ.
                switch (LaGraphic.random.Next(3))
                {
                    case 0: return 10;
                    case 1: return 5;
                    default: return 0;
                }
            }
        }
    }
}
