/*
 * Runs a spiked enemy in one of two modes chosen by AvatarID: mode 0 stays in place on a timed
 * rest-and-spike cycle, and mode 1 rolls along X breaking the cell it passes through.
 * update_action only writes the cached array m_shapeWeightValue, and update_scene copies that
 * array onto the model, so the spike morph becomes visible only after update_scene runs. hit_plane
 * flips the roll direction used by update_action. Missile hits and yarare both call dead_flag for
 * either mode, and dead then hides the actor and plays the break sound and effect.
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// Spiked enemy: AvatarID 0 stays put and spikes out periodically; AvatarID 1 rolls sideways
    /// breaking blocks.
    /// </summary>
    public class ActionControlJaki : ActionControl
    {
        bool m_isAttack = false;
        /// <summary>
        /// Scaled seconds into the mode 0 cycle; it grows by elapsed * AttackSpeed and returns to 0
        /// once it passes 5.
        /// </summary>
        float m_time;

        ShapeWeight m_shapeWeight = null;
        /// <summary>
        /// Cached morph weights sized to the model's weight count; it is null exactly when
        /// m_shapeWeight is null, and every use checks one of the two.
        /// </summary>
        float[] m_shapeWeightValue;

        /// <summary>
        /// Holds seven entries, all 1.0, so at present no stage mode speeds up or slows down the
        /// cycle.
        /// </summary>
        float[] s_afAttackSpeed = new float[]{
		    1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f
	    };

        /// <summary>
        /// Indexed by StageMode; the array must cover every stage mode value.
        /// </summary>
        public float AttackSpeed { get { return s_afAttackSpeed[(int)Actor.Scene.StageMode]; } }

        /// <summary>
        /// Roll direction for mode 1, -1 toward negative X and +1 toward positive X; only hit_plane
        /// changes it.
        /// </summary>
        public int m_dir = -1;

        public ActionControlJaki()
        {
        }

        public override void init_after()
        {
            AtModel Model = Actor.AttachContext.find_model("model/teki_d00");
            // If the model is missing, m_shapeWeight stays null and all morph code below and in
            // update_scene is skipped.
            if (Model != null)
            {
                m_shapeWeight = Model.ShapeWeight;
            }

            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                // Weight 1 is the only weight the cycle animates, so the model must have at least
                // two weights.
                m_shapeWeight.m_weight[1].Value = 0.0f;

                m_shapeWeightValue = new float[m_shapeWeight.m_weight.Count];
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    m_shapeWeightValue[i] = 0.0f;
                }
            }

            Actor.Velocity = Vector3.Zero;

            switch (Actor.AvatarID)
            {
                case 0:
                    break;
                case 1:
                    // The rolling variant gets hit block flag 92.
                    Actor.HitBlockFlag = 92;
                    break;
            }
        }

        public override void update_scene()
        {
            if (m_shapeWeight != null)
            {
                for (int i = 0; i < m_shapeWeightValue.Length; i++)
                {
                    // Indices match because the array was created from m_weight.Count in
                    // init_after.
                    m_shapeWeight.m_weight[i].Value = m_shapeWeightValue[i];
                }
            }
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            StageMapDrawable map = Actor.Scene.StageMap;

            switch (Actor.AvatarID)
            {
                case 0:
                    Actor.IsGround = false;
                    // Cycle lasts 5 s scaled by AttackSpeed: rest for 0-4 s, spikes out for 4-5 s,
                    // then reset.
                    m_time += elapsed * AttackSpeed;

                    // With AttackSpeed 1 at 60 frames per second, about 240 frames rest and about
                    // 60 frames attack per cycle.
                    if (m_time > 4.0f)
                    {
                        if (m_time > 5.0f)
                        {
                            // Setting the timer to 0 rather than subtracting 5 discards the
                            // overshoot of the last step.
                            m_time = 0.0f;
                            if (ActiveAction != get_action(ActionControl.EActionID.Stand))
                            {
                                Actor.shift(get_action(ActionControl.EActionID.Stand));
                            }
                        }
                        else
                        {
                            if (m_shapeWeightValue != null)
                            {
                                // Spike shape opens at 20 per second, so fully out in 0.05 s; it
                                // closes at 1 per second during the rest phase.
                                m_shapeWeightValue[1] = Math.Min(1.0f,
                                    m_shapeWeightValue[1] + elapsed * 20.0f * AttackSpeed
                                    );
                                // The Attack action and needle sound fire once, when the shape
                                // first reaches full.
                                if ((m_shapeWeightValue[1] >= 1.0f) &&
                                    (ActiveAction != get_action(ActionControl.EActionID.Attack)))
                                {
                                    Actor.shift(get_action(ActionControl.EActionID.Attack));
                                    GameSound.PlayCue(SoundTrack.Needle);
                                }
                            }

                            // workVec is the actor's up axis and workVec2 its right axis, and
                            // workPos is 2.5 units up from the position, the same body point the
                            // roll mode breaks.
                            Matrix mtx = Actor.Matrix;
                            Vector3 workVec = mtx.Up;
                            Vector3 workPos;
                            workPos = Actor.Position + Actor.Matrix.Up * 2.5f;
                            Vector3 workVec2 = Actor.Matrix.Right;

                            // Breaks five cells 5 units apart: three above (centre, right, left)
                            // and one on each side.
                            break_block(workPos + workVec * 5.0f, Actor, true);
                            break_block(workPos + workVec * 5.0f + workVec2 * 5.0f, Actor, true);
                            break_block(workPos + workVec * 5.0f - workVec2 * 5.0f, Actor, true);

                            break_block(workPos + workVec2 * 5.0f, Actor, true);
                            break_block(workPos - workVec2 * 5.0f, Actor, true);
                        }
                    }
                    else
                    {
                        if (m_shapeWeightValue != null)
                        {
                            // At 1 per second a fully open spike needs 1 s to close, well inside
                            // the 4 s rest.
                            m_shapeWeightValue[1] = Math.Max(0.0f, m_shapeWeightValue[1] - elapsed * 1.0f);
                        }
                        if (ActiveAction != get_action(ActionControl.EActionID.Stand))
                        {
                            Actor.shift(get_action(ActionControl.EActionID.Stand));
                        }
                    }


                    {
                        // A block occupying the body point kills this enemy after breaking that
                        // block.
                        Vector3 pos = Actor.Position + Actor.Matrix.Up * 2.0f;
                        // Any map value above 0 counts as occupied, whatever kind of block it is.
                        if (map.get(pos) > 0)
                        {
                            break_block(pos, Actor, true);
                            // Passes no attack info; for both modes yarare only sets the dead
                            // flag.
                            yarare(Actor, pos, null);
                        }
                    }
                    break;
                case 1:
                    // Accelerates 10 units/s² in m_dir and clamps speed to 30.
                    Vector3 vel = Actor.Velocity + Vector3.Right * m_dir * 10.0f * elapsed;
                    float spd = vel.Length();
                    // The cap uses the full vector length, so any Y or Z velocity also counts
                    // toward the 30 limit.
                    if (spd > 30.0f)
                    {
                        vel.Normalize();
                        // Because spd is above 30 in this branch, Math.Min always gives 30 here.
                        Actor.Velocity = vel * Math.Min(30.0f, spd);
                    }
                    else
                    {
                        Actor.Velocity = vel;
                    }

                    {
                        Vector3 rot = Actor.Rot;
                        // Spins 360 degrees per second around Y while rolling.
                        rot.Y += elapsed * 360.0f;
                        Actor.Rot = rot;
                    }
                    // Only the single cell at the body point is broken while rolling, not the five
                    // cells of mode 0.
                    break_block(Actor.Position + Actor.Matrix.Up * 2.5f, Actor, true);
                    break;
            }

            if (ActiveAction.IsLoop)
            {
                // Wraps looping frames back into range even after a long elapsed step.
                while (Actor.Frame > ActiveAction.TotalFrame)
                {
                    Actor.Frame -= ActiveAction.TotalFrame;
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            // Only mode 1 reacts to planes; for mode 0 a plane hit is ignored entirely.
            switch (Actor.AvatarID)
            {
                case 1:
                    {
                        // Wall normals pointing along +X or -X reverse the roll; shallow slopes
                        // leave the direction unchanged.
                        if (plane.Normal.X > 0.5f)
                        {
                            m_dir = 1;
                        }
                        else if (plane.Normal.X < -0.5f)
                        {
                            m_dir = -1;
                        }

                        // Runs after the direction check, for walls and for shallow slopes alike.
                        hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
                    }
                    break;
            }
        }

        public override bool hit_missile(Missile m)
        {
            // The star effect and break sound play at the missile's position for any AvatarID, and
            // true is returned in every case.
            ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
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
            // Disables control, drawing and collision at once so the dead enemy neither acts nor
            // hits anything.
            Actor.IsActionControl = false;
            Actor.Visibility = false;
            Actor.IsCollide = false;

            GameSound.PlayCue(SoundTrack.BrakeEnemy01);

            ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeJaki);
            if (effect != null)
            {
                // The loop runs exactly once, so one break effect is spawned at the actor's
                // position.
                for (int i = 0; i < 1; i++)
                {
                    effect.AddParticle(Actor.Position, Vector3.Zero);
                }
            }

        }

        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            switch (Actor.AvatarID)
            {
                case 0:
                case 1:
                    dead_flag();
                    break;
            }

            return true;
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
            get { return 500; }
        }

        public override int HasCoinNum
        {
            get
            {
                // Half the time 3 coins, otherwise none.
                switch (LaGraphic.random.Next(2))
                {
                    case 0: return 3;
                    case 1: return 0;
                    default: return 0;
                }
            }
        }
    }
}
