/*
 * Runs a boss enemy that lives on depth layer 2. init_after sets up two hand morph weights, hides
 * the "key0" actor and sets HP by AvatarID. The plane handlers decide landing against the action's
 * ADVANCE_FRAME event, and a fast upward hit on a ceiling breaks the Block tile above the boss.
 * yarare takes HP only on layer 2. At zero HP it calls dead_flag(), throws the boss up onto layer
 * 3, shows the key and unlocks every ActionControlTobira. Otherwise it picks one of four
 * YarareInfo reactions from grounding and facing. dead_flag(bool) drops a heart, a 1-up or coins
 * and then calls dead().
 */
using System;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// m_shapeWeight, m_knockBackVel, m_knockBackTime and m_turnDir are not declared in this class;
    /// it only writes them.
    /// </summary>
    public class ActionControlBoss : ActionControlPerson
    {
        /// <summary>
        /// The scene actor named "key0", or null if the scene has none; every use checks for null.
        /// </summary>
        Actor m_itemActor;
        float m_itemTime;
        int m_action;
        /// <summary>
        /// Morph weights of the "hand/handDa" model; the inherited m_shapeWeight holds those of
        /// "hand/hammer00".
        /// </summary>
        LaSys.ShapeWeight m_shapeWeight2;

        /// <summary>
        /// Both morph sets get line-symmetric interpolation and weight 1 set to 0. The Count &gt; 1
        /// guard leaves a model with a single weight as it is.
        /// </summary>
        public override void init_after()
        {
            LaSys.AtModel modelPuchi = Actor.AttachContext.find_model("hand/hammer00");
            if (modelPuchi != null)
            {
                m_shapeWeight = modelPuchi.ShapeWeight;
            }
            if (m_shapeWeight != null)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                if (m_shapeWeight.m_weight.Count > 1)
                {
                    m_shapeWeight.m_weight[1].Value = 0.0f;
                }
            }

            LaSys.AtModel modelPuchi2 = Actor.AttachContext.find_model("hand/handDa");
            if (modelPuchi2 != null)
            {
                m_shapeWeight2 = modelPuchi2.ShapeWeight;
            }
            if (m_shapeWeight2 != null)
            {
                m_shapeWeight2.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                if (m_shapeWeight2.m_weight.Count > 1)
                {
                    m_shapeWeight2.m_weight[1].Value = 0.0f;
                }
            }

            m_itemActor = Actor.Scene.find_actor("key0");
            if (m_itemActor != null)
            {
                // The key stays hidden until the boss dies; yarare then shows it above the boss.
                m_itemActor.Visibility = false;
            }
            m_itemTime = 0.0f;


            m_action = 0;
            // HP by AvatarID: 10 gets 6, 11 gets 10, 12 gets 14 and 13 gets 3. Any other ID keeps
            // the HP the actor already had.
            switch (Actor.AvatarID)
            {
                case 10: Actor.HP = 6; break;
                case 11: Actor.HP = 10; break;
                case 12: Actor.HP = 14; break;
                case 13: Actor.HP = 3; break;
            }

            Actor.Group = Actor.EGroup.Enemy;
            Actor.IsHaraMove = false;
            Actor.HitBlockFlag = 0x5E;
            Actor.IsHaraMove = false;
            Actor.DamageCount = 0;
            Actor.IsGround = true;
            // yarare takes damage only while CurrentPosZ is 2, and dead_flag drops hearts and
            // 1-ups only from that layer.
            Actor.CurrentPosZ = 2;

            Actor.GroundVelocity = Vector3.Zero;
            Actor.Velocity = Vector3.Zero;
            m_knockBackVel = Vector3.Zero;

            // The blend is reset first so that Stand starts with no blend from the motion before
            // it.
            Actor.reset_blend_motion();
            Actor.shift_no_blend(get_action(EActionID.Stand));
            Actor.Rot = Vector3.Up * 90.0f;
            // Read after Rot is set: a positive skeleton X direction gives 1, anything else gives
            // -1.
            m_turnDir = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1 : -1;
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            // Velocity along the normal, taken before any change; both velocity cancellations
            // below use this one value.
            float d = Vector3.Dot(Actor.Velocity, plane.Normal);
            bool valid = true;

            // A floor is any plane with Normal.Y above 0.2, and it counts only while the boss is
            // falling.
            if (plane.Normal.Y > 0.2f && this.Actor.VelocityY < 0.0f)
            {
                Actor.IsGround = true;
                Actor.GroundVelocity = planeVel;

                // The ADVANCE_FRAME event marks the landing frame of the current action. If the
                // frame is within 1.0 of it, it snaps to the event; if the frame is earlier,
                // landing is refused and the velocity is not cancelled.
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
                            valid = false;
                        }
                    }
                }
            }


            // While the active action has an AC_COM_THROW event, no block breaking or velocity
            // cancelling happens; only the position is corrected.
            if (!ActiveAction.check((int)ACTION_COMMAND.AC_COM_THROW))
            {
                // A near-down normal is a ceiling. A block breaks only if the boss plus its ground
                // moves upward faster than 10.
                if (plane.Normal.Y < -0.99f && Actor.VelocityY + Actor.GroundVelocity.Y > 10.0f)
                {
                    Vector3 hitp = Actor.Position;
                    // The probe point is 12 above Position, where the head meets the ceiling.
                    hitp.Y += 12.0f;
                    LaSys.StageMapDrawable stage = Actor.Scene.StageMap;
                    // Subtracting half a unit makes cells centred on Offset + UnitSize * index.
                    // With Offset.X 0 and UnitSize.X 10, hitp.X 14 gives (14 + 5) / 10 = 1.9,
                    // which truncates to cell 1.
                    Vector3 ofs = stage.Offset - stage.UnitSize * 0.5f;

                    int type = (int)Block.ID.Block;
                    int tz = 2;
                    int tmpX = (int)((hitp.X - ofs.X) / stage.UnitSize.X);
                    int tmpY = (int)((hitp.Y - ofs.Y) / stage.UnitSize.Y);
                    bool effect = false;
                    // Only an in-range Block tile on depth 2 turns into Air; any other tile, or a
                    // cell out of range, leaves the stage unchanged.
                    if (0 <= tmpX && tmpX < stage.CountX
                        && 0 <= tmpY && tmpY < stage.CountY
                        && stage.get(tmpX, tmpY, tz) == type)
                    {
                        stage.set_remove(tmpX, tmpY, tz, (int)Block.ID.Air);
                        effect = true;
                        stage.ModifyInstanceDrawPart = true;
                    }
                    // The centre of the probed cell in world space, where the break particle
                    // spawns.
                    Vector3 pos = stage.Offset;
                    pos.X += stage.UnitSize.X * tmpX;
                    pos.Y += stage.UnitSize.Y * tmpY;
                    pos.Z += stage.UnitSize.Z * tz;

                    if (effect)
                    {
                        GameSound.PlayCue(SoundTrack.BossBrakeBlock);
                        LaSys.ModelEffect.ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
                        if (node != null)
                        {
                            for (int i = 0; i < 1; i++)
                            {
                                node.AddParticle(pos, Vector3.Zero);
                            }
                        }
                        // Half of the inward velocity is removed only when a block actually broke.
                        // A fast hit on a ceiling with no block keeps its velocity here, because
                        // the else branch is skipped.
                        Actor.Velocity -= plane.Normal * d * 0.5f;
                    }
                }
                else
                {
                    // For near-horizontal planes, the whole normal velocity is removed unless
                    // landing was refused. Walls and slopes keep their velocity and rely on the
                    // position correction below.
                    if (valid && Math.Abs(plane.Normal.Y) > 0.9f)
                    {
                        Actor.Velocity -= plane.Normal * d * 1.0f;
                    }
                }
            }
            // The position correction runs in every case, even while a throw event blocks the
            // velocity changes.
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        public override void hit_plane_actor(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Actor target)
        {
            float d = Vector3.Dot(Actor.Velocity, plane.Normal);
            // A stricter floor test applies when standing on another actor: Normal.Y above 0.8 and
            // a vertical speed below the platform's.
            if (plane.Normal.Y > 0.8f && this.Actor.VelocityY < planeVel.Y)
            {
                Actor.IsGround = true;
                Actor.GroundVelocity = planeVel;

                if (plane.Normal.Y > 0.98f)
                {
                    plane.Normal = Vector3.Up;
                    // With the normal set to Up, D equals -hitPos.Y, so the plane becomes the flat
                    // level y = hitPos.Y through the contact point.
                    plane.D = -Vector3.Dot(hitPos, plane.Normal);
                }

                bool valid = true;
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
                            valid = false;
                        }
                    }
                }

                if (valid)
                {
                    // When the landing counts, the fall speed is limited to 10 downward instead of
                    // being cancelled.
                    Actor.VelocityY = Math.Max(Actor.VelocityY, -10.0f);
                }
            }
            hit_plane_move_pos_hard(plane, coliRay, elapsed, planeVel);
        }

        /// <summary>
        /// Hits that this boss lands on others cause no reaction here.
        /// </summary>
        public override void attack_hit(Actor yarareActor)
        {
        }

        #region ヒット処理
        /// <summary>
        /// Any missile is sent to yarare with the missile's owner. It returns true even when yarare
        /// rejects the hit off layer 2.
        /// </summary>
        public override bool hit_missile(Missile m)
        {
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            var effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            effect.AddParticle(m.Position, Vector3.Zero);
            yarare(m.Owner, m.Position, m.AttackInfo);
            return true;
        }

        /// <summary>
        /// force skips the drops, EnemyCount and dead_effect, but dead() runs either way.
        /// </summary>
        public override void dead_flag(bool force)
        {
            if (!force)
            {
                // Read once, so all branches agree on the count; here it is always 32.
                int retNum = HasCoinNum;
                if (Actor.CurrentPosZ == 2)
                {
                    // Drop priority: a hidden red heart (not for the Red avatar), otherwise a
                    // hidden 1-up, otherwise coins. Each branch reveals every hidden item of its
                    // kind.
                    if (HasHeart && Actor.Scene.PlayerActor != null && Actor.Scene.PlayerActor.AvatarID != (int)EPlayerAvatarID.Red)
                    {
                        foreach (Actor actor in Actor.Scene.Actors)
                        {
                            var ahac = actor.ActionControl as ActionControlRedHeart;
                            if (ahac != null)
                            {
                                if (!actor.Visibility)
                                {
                                    ahac.appear(this.Actor.Position, Vector3.Zero);
                                }
                            }
                        }
                    }
                    else if (HasOneUp && Actor.Scene.PlayerActor != null)
                    {
                        // Reached only when there is no heart to give, or the player is the Red
                        // avatar.
                        foreach (Actor actor in Actor.Scene.Actors)
                        {
                            var aoac = actor.ActionControl as ActionControlOneUp;
                            if (aoac != null)
                            {
                                if (!actor.Visibility)
                                {
                                    aoac.appear(this.Actor.Position, Vector3.Zero);
                                }
                            }
                        }
                    }
                    else if (retNum > 0)
                    {
                        // Pushes coins away from the player. The offset from player to boss
                        // becomes length 15 when they are more than 1 apart; otherwise it is used
                        // as it is.
                        Vector3 push = Actor.Position - Actor.Scene.PlayerActor.Position;
                        if (push.Length() > 1)
                        {
                            push.Normalize();
                            push *= 15.0f;
                        }

                        for (int i = 0; i < retNum; i++)
                        {
                            // A random XY direction scaled by 0 to 20, with Y made non-negative,
                            // then 20 to 40 more upward. For example, (0.6, -0.8) times 10 gives
                            // (6, -8), then Y 8, then 8 + 25 = 33.
                            Vector3 pp = LaSys.Vector3Util.rand();
                            pp.Z = 0.0f;
                            pp.Normalize();
                            pp *= 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                            pp.Y = Math.Abs(pp.Y);
                            pp.Y += 20.0f + 20.0f * (float)LaSys.LaGraphic.random.NextDouble();

                            pp += push;
                            // About one coin in five uses the add_coin arguments 1.5 and 500; the
                            // rest use 1 and 100.
                            if (LaGraphic.random.NextDouble() < 0.2f)
                            {
                                Actor.Scene.add_coin(Actor, Actor.Center, pp, 1.5f, 500);
                            }
                            else
                            {
                                Actor.Scene.add_coin(Actor, Actor.Center, pp, 1, 100);
                            }
                        }
                    }
                }
                else if (retNum > 0)
                {
                    // Off layer 2, the boss still drops coins, but never a heart or a 1-up.
                    Vector3 push = Actor.Position - Actor.Scene.PlayerActor.Position;
                    if (push.Length() > 1)
                    {
                        push.Normalize();
                        push *= 15.0f;
                    }

                    for (int i = 0; i < retNum; i++)
                    {
                        Vector3 pp = LaSys.Vector3Util.rand();
                        pp.Z = 0.0f;
                        pp.Normalize();
                        pp *= 20.0f * (float)LaSys.LaGraphic.random.NextDouble();
                        pp.Y = Math.Abs(pp.Y);
                        pp.Y += 20.0f + 20.0f * (float)LaSys.LaGraphic.random.NextDouble();

                        pp += push;
                        if (LaGraphic.random.NextDouble() < 0.2f)
                        {
                            Actor.Scene.add_coin(Actor, Actor.Center, pp, 1.5f, 500);
                        }
                        else
                        {
                            Actor.Scene.add_coin(Actor, Actor.Center, pp, 1, 100);
                        }
                    }
                }
                if (this.IsEnemy)
                {
                    Actor.Scene.EnemyCount += 1;
                }

                dead_effect();
            }

            dead();
        }

        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            // Off layer 2, and so after death on layer 3, a hit does nothing and returns false.
            if (Actor.CurrentPosZ == 2)
            {
                Actor.HP -= attackInfo.Damage;
                if (Actor.HP <= 0)
                {
                    // The death path: yarare calls dead_flag() with no arguments, then switches to
                    // the Dead action.
                    dead_flag();
                    Actor.shift(get_action(EActionID.Dead));

                    Vector3 vel = Vector3.Zero;
                    // Launched up at 38 and turned to Rot Y -90, then moved to layer 3 so later
                    // hits are ignored.
                    vel.Y = 38.0f;
                    Actor.Velocity = vel;
                    Vector3 rot = Vector3.Zero;
                    rot.Y = -180.0f / 2;
                    Actor.Rot = rot;
                    Actor.IsGround = false;
                    Actor.CurrentPosZ = 3;

                    // The knock-back is 7 along Z for 0.6 seconds.
                    m_knockBackTime = 0.6f;
                    m_knockBackVel = Vector3.Zero;
                    m_knockBackVel.Z = 7.0f;


                    // The key appears 5 units above the boss's position.
                    Vector3 hitp = Actor.Position + Vector3.Up * 5;
                    if (m_itemActor != null)
                    {
                        m_itemActor.Position = hitp;
                        m_itemActor.Visibility = true;
                    }

                    // Every door actor in the scene is unlocked, not only the nearest one.
                    foreach (Actor t in Actor.Scene.Actors)
                    {
                        ActionControlTobira apct = t.ActionControl as ActionControlTobira;
                        if (apct != null)
                        {
                            apct.IsLock = false;
                        }
                    }
                }
                else
                {
                    float front = 0.0f;
                    m_knockBackVel = Vector3.Zero;
                    YarareInfo ifo;
                    if (Actor.IsGround)
                    {
                        // A dot below 1 picks index 0 and pushes against the facing X. For
                        // example, facing (1, 0, 0) at X 0 with the attacker at X 10 gives a dot
                        // of -10, so index 0 and front -1, pushing away from the attacker. Indices
                        // 2 and 3 are the same choice for when the boss is in the air.
                        if (Vector3.Dot(Actor.Skeleton.DirectionScaled, Actor.Position - attacker.Position) < 1.0f)
                        {
                            ifo = attackInfo.YarareInfo[0];
                            front = -Actor.Skeleton.DirectionScaled.X;
                        }
                        else
                        {
                            ifo = attackInfo.YarareInfo[1];
                            front = Actor.Skeleton.DirectionScaled.X;
                        }
                    }
                    else
                    {
                        if (Vector3.Dot(Actor.Skeleton.DirectionScaled, Actor.Position - attacker.Position) < 1.0f)
                        {
                            ifo = attackInfo.YarareInfo[2];
                            front = -Actor.Skeleton.DirectionScaled.X;
                        }
                        else
                        {
                            ifo = attackInfo.YarareInfo[3];
                            front = Actor.Skeleton.DirectionScaled.X;
                        }
                    }
                    m_knockBackVel.X = front * ifo.KnockBackPower;
                    m_knockBackTime = ifo.KnockBackTime;
                    // Rise sets the vertical speed; a positive Rise also takes the boss off the
                    // ground so it can fly up.
                    Actor.VelocityY = ifo.Rise;
                    if (ifo.Rise > 0.0f)
                    {
                        Actor.IsGround = false;
                    }
                    Actor.shift(Actor.get_action(ifo.ActionName));
                    Actor.PrevYarareInfo = ifo;

                    Actor.Scene.add_dead_effect(15, hitPoint, 1.0f, 8, 0.0f, 1.0f);
                }

                // The sound and star effect play for both killing and non-killing hits on layer 2.
                GameSound.PlayCue(SoundTrack.BossBrakeBlock);
                var node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeStar);
                if (node != null)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        node.AddParticle(hitPoint, Vector3.Zero);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The boss moves out by half of the overlap along X, to the right when the normal X is
        /// positive, otherwise to the left. A normal X of 0 goes left. An overlap of 4 moves it by
        /// 2.
        /// </summary>
        public override void osiai(Actor target, Plane plane, float elapsed, float umariLen)
        {
            float len = umariLen * 0.5f;
            if (plane.Normal.X > 0.0f)
            {
                Actor.OsiaiMove = Vector3.Right * len;
            }
            else
            {
                Actor.OsiaiMove = Vector3.Left * len;
            }
        }

        public override bool IsEnemy { get { return true; } }
        public override int SCORE { get { return 5000; } }
        public override int HasCoinNum
        {
            get
            {
                // A fixed 32 coins, unlike the random counts of small enemies.
                return 32;
            }
        }
    }
}
