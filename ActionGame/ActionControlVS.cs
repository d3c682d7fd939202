/*
 * Rival-side control that reuses the player's control but takes damage by HP instead of dying on
 * any hit. init_after turns an actor named "boss0" into a Rival with the hammer blend, resets
 * motion and velocity, then picks its target. Missile hits and direct hits both lead to yarare,
 * which clears the last created Temporary block and applies damage only while the actor is on Z
 * layer 2. A fatal hit moves the actor to layer 3, and any further hit then returns false with no
 * effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LaSys;
using LaSys.Graphics;
using LaSys.ModelEffect;

namespace ActionGame
{
    //vs操作系アクション
    public class ActionControlVS : ActionControlPerson
    {
        /// <summary>
        /// boss0 becomes a rival before set_vs_target, so it then targets the player.
        /// </summary>
        public override void init_after()
        {
            // Only an actor named "boss0" gets the hammer blend setup and the Rival group; any
            // other actor keeps its group and leaves IsBoss unchanged.
            if (Actor.Name == "boss0")
            {
                IsBoss = true;
                var modelEchp = Actor.AttachContext.find_model("hand/hammer00");
                if (modelEchp != null)
                {
                    m_shapeWeight = modelEchp.ShapeWeight;
                }
                if (m_shapeWeight != null)
                {
                    m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                    if (m_shapeWeight.m_weight.Count > 1)
                    {
                        m_shapeWeight.m_weight[1].Value = 0f;
                    }
                }
                Actor.Group = Actor.EGroup.Rival;
            }
            // Unlike the player's init_after, the skeleton and collision are not restarted,
            // position Z is not forced to 0 and input is not cleared.
            Actor.IsHaraMove = false;
            // Rival block-hit mask; the player uses 126.
            Actor.HitBlockFlag = 94;

            Actor.HP = 6;
            Actor.DamageCount = 0;
            Actor.reset_blend_motion();
            Actor.IsGround = true;
            Actor.CurrentPosZ = 2;

            Actor.GroundVelocity = Vector3.Zero;
            Actor.Velocity = Vector3.Zero;
            this.m_knockBackVel = Vector3.Zero;
            Actor.reset_blend_motion();
            Actor.shift_no_blend(get_action(EActionID.Stand));

            set_vs_target();

            // Same rule as the player: a skeleton X direction of zero or less starts the actor
            // facing left (-1).
            m_turnDir = Actor.Skeleton.DirectionScaled.X > 0.0f ? 1 : -1;
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            update_first(prevFrame, curFrame, elapsed);
        }
        public override void attack_hit(Actor yarareActor)
        {
            // Unlike the player's version, only the Temporary cell at m_createdPos is cleared,
            // along with the block-creation particles within 2.5 of it; other Temporary cells on
            // the map stay.
            m_notCreateStone = true;
            ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
            if (node != null)
            {
                node.ClearSphere(m_createdPos, 2.5f);
            }
            StageMapDrawable sm = Actor.Scene.StageMap;
            if (sm.get(m_createdPos) == (int)Block.ID.Temporary)
            {
                sm.set(m_createdPos, (int)Block.ID.Air);
            }
            m_createBlockFrame = 0f;
        }

        public override bool hit_missile(Missile m)
        {
            // The break sound and particle play on every missile hit, guarded frames included.
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            node.AddParticle(m.Position, Vector3.Zero);
            // Frames flagged GUARD_START_CANCEL_ENABLE take no damage, but the missile still
            // counts as hit.
            if (!Actor.ActiveAction.check((int)(FlagCommand.GUARD_START_CANCEL_ENABLE), Actor.Frame))
            {
                yarare(m.Owner, m.Position, m.AttackInfo);
            }
            return true;
        }

        public override bool yarare(Actor attacker,
                                                        Vector3 hitPoint,
                                                        AttackInfo attackInfo)
        {
            //-岩作成ピッケル雲を消す
            {
                StageMapDrawable sm = Actor.Scene.StageMap;
                if (sm.get(m_createdPos) == (int)Block.ID.Temporary)
                {
                    sm.set(m_createdPos, (int)Block.ID.Air);
                }
            }
            m_createBlockFrame = 0f;
            {
                ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
                if (node != null)
                {
                    node.ClearSphere(m_createdPos, 2.5f);
                }
            }
            //back面にしか食らわない
            if (Actor.CurrentPosZ == 2)
            {

                // HP drops by the full damage value. For example, HP 6 takes three hits of damage
                // 2 to reach 0, and the third hit takes the death branch.
                Actor.HP -= attackInfo.Damage;
                // Stiffness is 0.5 per damage point; for example, damage 2 gives 1.0.
                Actor.DownStiff = 0.5f * attackInfo.Damage;
                if( Actor.HP <= 0 )
                {
                    //死
                    Actor.shift(get_action(EActionID.Dead));
                    // Death launches the actor upward at 38 and pushes it 7 along Z for 0.6 s.
                    var v = new Vector3();
                    v.Y = 38f;
                    Actor.Velocity = v;

                    Actor.IsGround = false;
                    // Layer 3 is outside the damage check above, so a defeated actor ignores every
                    // later hit.
                    Actor.CurrentPosZ = 3;
                    m_knockBackTime = 0.6f;
                    this.m_knockBackVel = Vector3.Zero;
                    this.m_knockBackVel.Z = 7f;
                }
                else
                {
                    // dir is the facing X with its sign flipped when the attacker is in front. For
                    // example, facing X = 1, attacker in front and KnockBackPower 10 give a
                    // knockback X of -10.
                    float dir = 0f;
                    this.m_knockBackVel = Vector3.Zero;
                    YarareInfo yarare;
                    if (Actor.IsGround)
                    {
                        // YarareInfo needs at least four entries: 0 for ground front, 1 for ground
                        // back, 2 for air front, 3 for air back. A dot below 1 treats the attacker
                        // as in front, and knockback then goes against the facing direction.
                        if (Vector3.Dot(Actor.Skeleton.DirectionScaled, Actor.Position - attacker.Position) < 1.0f)
                        {
                            yarare = attackInfo.YarareInfo[0];
                            dir = -Actor.Skeleton.DirectionScaled.X;
                        }
                        else
                        {
                            yarare = attackInfo.YarareInfo[1];
                            dir = Actor.Skeleton.DirectionScaled.X;
                        }
                    }
                    else
                    {
                        if (Vector3.Dot(Actor.Skeleton.DirectionScaled, Actor.Position - attacker.Position) < 1.0f)
                        {
                            yarare = attackInfo.YarareInfo[2];
                            dir = -Actor.Skeleton.DirectionScaled.X;
                        }
                        else
                        {
                            yarare = attackInfo.YarareInfo[3];
                            dir = Actor.Skeleton.DirectionScaled.X;
                        }
                    }
                    // Only X is set here; the Z knockback from a previous death branch was already
                    // cleared when m_knockBackVel was reset.
                    this.m_knockBackVel.X = dir * yarare.KnockBackPower;
                    m_knockBackTime = yarare.KnockBackTime;

                    //上にあげる
                    Actor.VelocityY = yarare.Rise;
                    // Only a positive rise leaves the ground; a rise of zero or less keeps the
                    // grounded state.
                    if (yarare.Rise > 0f)
                    {
                        Actor.IsGround = false;
                    }

                    // The reaction motion is looked up by the name stored in the chosen YarareInfo
                    // entry.
                    Actor.shift(Actor.get_action(yarare.ActionName));
                    // The entry chosen for this hit is kept on the actor as PrevYarareInfo.
                    Actor.PrevYarareInfo = yarare;
                }

                // This sound plays on every damaging hit, the fatal one included.
                GameSound.PlayCue(SoundTrack.BossBrakeBlock);

                //-損害
                switch (attackInfo.Effect)
                {
                    // Only the BreakBlock effect type adds a particle at the hit point; any other
                    // type adds nothing.
                    case AttackInfo.EffectType.BreakBlock:
                        {
                            ModelEffectNode node = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
                            if (node != null)
                            {
                                node.AddParticle(hitPoint, Vector3.Zero);
                            }
                        }
                        break;
                    default:
                        break;
                }
                // True reports that damage was applied.
                return true;
            }
            // False reports a hit that landed while the actor was off layer 2. The Temporary block
            // and the particles are still cleared.
            return false;
        }
    }
}
