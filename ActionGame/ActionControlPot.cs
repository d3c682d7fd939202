/*
 * Runs breakable containers on the stage map: pot, hako and rock kinds, picked from the actor's
 * name prefix. init_after writes the object's footprint into the StageMap as Block cells, gives it
 * a square of four local ground rays, and hides a linked key or star actor at its position. While
 * the object is frozen, each update_action rewrites those Block cells. When the cells below read
 * Aki, it unfreezes, clears its cells and falls until hit_plane grounds it and freezes it again.
 * Missile hits, suitable attacks and Danger cells call dead_flag. dead clears the footprint and
 * plays break effects, and the reward properties roll hearts, 1-ups and coins.
 */
using System;
using LaSys;
using LaSys.ModelEffect;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    /// <summary>
    /// The container's kind, its frozen state and its item reveal live here and are shared by the
    /// update, collision and break callbacks.
    /// </summary>
    public class ActionControlPot : ActionControl
    {
        /// <summary>
        /// Any actor whose name matches no prefix stays None, so it writes no map cells, gets no
        /// ground rays, plays no break effect and drops no rewards.
        /// </summary>
        public enum ObjectType
        {
            None,
            Pot,
            Hako,
            Rock,
        }
        private ObjectType m_type;
        /// <summary>
        /// Starts true, so the object acts as a fixed map block until an update finds empty space
        /// under it. It is false only while falling.
        /// </summary>
        private bool m_isFrozen = true;
        private float m_timeBrakeAfter;

        /// <summary>
        /// Holds the key or star actor that this container reveals. It stays null when the avatar
        /// ID is neither Key1 nor Star, or when no actor has the expected name.
        /// </summary>
        private Actor m_itemActor;
        /// <summary>
        /// 0 means the item is still hidden and 1 means it has been shown. This makes the reveal in
        /// update_action happen once.
        /// </summary>
        private int m_action;

        public ObjectType ObjType
        {
            get { return m_type; }
        }

        public override void init_after()
        {
            // The object has no collision type while it rests. It becomes MonsterType only while
            // it falls.
            Actor.ColiType = ActionGame.Actor.CollisionType.None;


            m_type = ObjectType.None;
            // The checks compare the exact leading characters and are case-sensitive. For example,
            // "pot01" becomes Pot and "hako3" becomes Hako.
            if (Actor.Name.Substring(0, 3) == "pot")
            {
                m_type = ObjectType.Pot;
            }
            else if (Actor.Name.Substring(0, 4) == "hako")
            {
                m_type = ObjectType.Hako;
            }
            else if (Actor.Name.Substring(0, 4) == "rock")
            {
                m_type = ObjectType.Rock;

            }

            Vector3 pos = Actor.Position;
            //ブロック

            StageMapDrawable map = Actor.Scene.StageMap;
            int mx, my, mz;
            map.get_position(pos, out mx, out my, out mz);
            Actor.CurrentPosZ = mz;
            if (map != null)
            {
                switch (m_type)
                {
                    case ObjectType.Pot:
                    case ObjectType.Hako:
                        // A pot or hako takes up the single map cell at its centre.
                        map.set(pos, (int)EMapColor.Block);
                        break;
                    case ObjectType.Rock:
                        {
                            // A rock takes up a 2x2 block of cells, probed at ±2.5 in X and Y. For
                            // example, a centre of (10,20) marks (7.5,22.5), (12.5,22.5),
                            // (7.5,17.5) and (12.5,17.5).
                            map.set(pos + Vector3.Left * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.Block);
                            map.set(pos + Vector3.Right * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.Block);
                            map.set(pos + Vector3.Left * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.Block);
                            map.set(pos + Vector3.Right * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.Block);
                        }
                        break;
                }

            }

            Actor.HitBlockFlag = 126;
            switch (m_type)
            {
                case ObjectType.Pot:
                case ObjectType.Hako:
                    {
                        // Each ray starts at a corner of a 5x5 square around the centre and runs
                        // along one full side. In order: the bottom edge right to left, the right
                        // edge downward, the top edge left to right, and the left edge upward.
                        Ray[] ray = new Ray[4];
                        ray[0] = new Ray(new Vector3(+2.5f, -2.5f, 0), Vector3.Left * 5);
                        ray[1] = new Ray(new Vector3(+2.5f, +2.5f, 0), Vector3.Down * 5);
                        ray[2] = new Ray(new Vector3(-2.5f, +2.5f, 0), Vector3.Right * 5);
                        ray[3] = new Ray(new Vector3(-2.5f, -2.5f, 0), Vector3.Up * 5);
                        Actor.ActorGroundCollisionLocal = ray;
                    }
                    break;
                case ObjectType.Rock:
                    {
                        // The same square traced at double size (10x10), matching the rock's 2x2
                        // cell footprint.
                        Ray[] ray = new Ray[4];
                        ray[0] = new Ray(new Vector3(+5.0f, -5.0f, 0), Vector3.Left * 10);
                        ray[1] = new Ray(new Vector3(+5.0f, +5.0f, 0), Vector3.Down * 10);
                        ray[2] = new Ray(new Vector3(-5.0f, +5.0f, 0), Vector3.Right * 10);
                        ray[3] = new Ray(new Vector3(-5.0f, -5.0f, 0), Vector3.Up * 10);
                        Actor.ActorGroundCollisionLocal = ray;
                    }
                    break;
            }
            m_action = 0;

            // A container that holds an item hides that item at its own position, so update_action
            // can later show it in place once the container is gone.
            switch (Actor.AvatarID)
            {
                case (int)EPlayerAvatarID.Key1:
                    {
                        m_itemActor = Actor.Scene.find_actor("key0");
                        if (m_itemActor != null)
                        {
                            m_itemActor.Visibility = false;
                            m_itemActor.Position = Actor.Position;
                        }
                    }
                    break;
                case (int)EPlayerAvatarID.Star:
                    {
                        m_itemActor = Actor.Scene.find_actor("star0");
                        if (m_itemActor != null)
                        {
                            m_itemActor.Visibility = false;
                            m_itemActor.Position = Actor.Position;

                        }
                    }
                    break;
                default:
                    break;
            }
        }
        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // Gravity acts only while the object falls. Y velocity drops by 70 per second and is
            // clamped at -50. For example, -48 with elapsed 0.05 gives -51.5, which is clamped to
            // -50.
            if (!m_isFrozen)
            {
                Actor.VelocityY = Math.Max(-50, Actor.Velocity.Y - elapsed * 70);
            }
            //アイテムが出る

            int avatarID = Actor.AvatarID;
            // dead hides the actor but sets IsActionControl back on for these two avatar IDs. Once
            // the actor is invisible, this branch moves the item to the container's current
            // position, shows it, and sets m_action to 1 so it never runs again.
            switch (avatarID)
            {
                case (int)EPlayerAvatarID.Key1:
                    if (m_action == 0 && Actor.Visibility == false)
                    {
                        m_timeBrakeAfter += elapsed;
                        {
                            if (m_itemActor != null)
                            {
                                m_itemActor.Position = Actor.Position;
                                m_itemActor.Visibility = true;
                            }
                            m_action = 1;
                        }
                    }
                    break;
                case (int)EPlayerAvatarID.Star:
                    if (m_action == 0 && Actor.Visibility == false)
                    {
                        m_timeBrakeAfter += elapsed;
                        {
                            if (m_itemActor != null)
                            {
                                m_itemActor.Position = Actor.Position;
                                m_itemActor.Visibility = true;
                            }
                            m_action = 1;
                        }
                    }
                    break;
            }

            // Breaking on Danger, fall checks and map upkeep apply only while the container is
            // still visible.
            if (Actor.Visibility)
            {
                int id = Actor.Scene.StageMap.get(Actor.Position);
                // A Danger cell at the centre breaks the object at once and skips the rest of the
                // update.
                if (id == (int)EMapColor.Danger)
                {
                    dead_flag();
                    return;
                }

                StageMapDrawable map = Actor.Scene.StageMap;
                if (map != null)
                {
                    //動けるかチェック

                    switch (m_type)
                    {
                        case ObjectType.Pot:
                        case ObjectType.Hako:
                            {
                                // The probe sits 2.6 below the centre, just past the half-size of
                                // 2.5. It therefore reads the cell beneath the object, not the
                                // object's own Block cell.
                                if (map.get(Actor.Position + Vector3.Down * 2.6f) == (int)EMapColor.Aki)
                                {
                                    m_isFrozen = false;
                                    Actor.ColiType = ActionGame.Actor.CollisionType.MonsterType;
                                }
                            }
                            break;
                        case ObjectType.Rock:
                            {
                                // Both cells under the rock's two bottom cells, at 5.1 below and
                                // ±2.5 sideways, must be Aki. A rock only half over a gap stays
                                // put.
                                if (map.get(Actor.Position + Vector3.Down * 5.1f + Vector3.Right * 2.5f) == (int)EMapColor.Aki
                                     && map.get(Actor.Position + Vector3.Down * 5.1f + Vector3.Left * 2.5f) == (int)EMapColor.Aki)
                                {
                                    m_isFrozen = false;
                                    Actor.ColiType = ActionGame.Actor.CollisionType.MonsterType;
                                }
                            }
                            break;
                    }
                    // The Block cells are rewritten at the current position every frame. After a
                    // landing, the map therefore shows the object where it came to rest.
                    if (m_isFrozen)
                    {
                        switch (m_type)
                        {
                            case ObjectType.Pot:
                            case ObjectType.Hako:
                                map.set(Actor.Position, (int)EMapColor.Block);
                                break;
                            case ObjectType.Rock:
                                {
                                    map.set(Actor.Position + Vector3.Left * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.Block);
                                    map.set(Actor.Position + Vector3.Right * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.Block);
                                    map.set(Actor.Position + Vector3.Left * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.Block);
                                    map.set(Actor.Position + Vector3.Right * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.Block);
                                }
                                break;
                        }

                        Actor.IsActorCollisionEnable = false;
                        return;
                    }
                    else
                    {
                        // While falling, the object clears the cells at its current position each
                        // frame, so the map does not treat it as solid ground in mid-air.
                        switch (m_type)
                        {
                            case ObjectType.Pot:
                            case ObjectType.Hako:
                                map.set(Actor.Position, (int)EMapColor.None);
                                break;
                            case ObjectType.Rock:
                                {
                                    map.set(Actor.Position + Vector3.Left * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.None);
                                    map.set(Actor.Position + Vector3.Right * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.None);
                                    map.set(Actor.Position + Vector3.Left * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.None);
                                    map.set(Actor.Position + Vector3.Right * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.None);
                                }
                                break;
                        }

                        Actor.IsActorCollisionEnable = true;
                    }
                }
            }
        }

        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
            // A plane counts as ground when its normal is within about 25.8 degrees of up, since
            // the dot product must exceed 0.9.
            if (Vector3.Dot(plane.Normal, Vector3.Up) > 0.9f)
            {
                Actor.IsGround = true;
            }
            // This is the velocity component along the surface normal. It is negative when the
            // object moves into the plane.
            float dot = Vector3.Dot(Actor.Velocity, plane.Normal);

            switch (m_type)
            {
                case ObjectType.Pot:
                case ObjectType.Hako:
                    // A fast pot or hako (speed above 10) bounces. Subtracting 1.5 times the
                    // normal component reflects half of it. For example, falling at Y -20 onto a
                    // floor gives dot -20 and a new Y of +10, and the object stays unfrozen.
                    if (Actor.Velocity.Length() > 10)
                    {
                        Actor.Velocity -= plane.Normal * dot * 1.5f;
                    }
                    else
                    {
                        // A slow impact removes the whole normal component. If the object is also
                        // grounded, it freezes and drops its collision type, and the next update
                        // rewrites its Block cells.
                        Actor.Velocity -= plane.Normal * dot;
                        if (Actor.IsGround)
                        {
                            m_isFrozen = true;
                            Actor.ColiType = ActionGame.Actor.CollisionType.None;
                        }
                    }
                    break;
                case ObjectType.Rock:
                    {
                        // A rock never bounces. Any ground contact removes its normal speed and
                        // freezes it.
                        Actor.Velocity -= plane.Normal * dot;
                        if (Actor.IsGround)
                        {
                            m_isFrozen = true;
                            Actor.ColiType = ActionGame.Actor.CollisionType.None;
                        }
                    }
                    break;
            }

            //床に立たせる
            hit_plane_move_pos(plane, coliRay, elapsed, planeVel);
        }

        public override bool hit_missile(Missile m)
        {
            // Every kind plays the same block-break effect and sound, placed at the missile's
            // position rather than the object's.
            ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakBlock);
            GameSound.PlayCue(SoundTrack.BrakeBlock);
            effect.AddParticle(m.Position, Vector3.Zero);

            dead_flag();
            return true;
        }


        public override void dead()
        {
            // Action control is turned off here, then switched back on below for item holders.
            // Only those keep running update_action, which reveals the item.
            Actor.IsActionControl = false;
            Actor.Visibility = false;

            StageMapDrawable map = Actor.Scene.StageMap;


            ModelEffectNode effect = null;
            // The particle effect and sound depend on the kind. A None kind gets neither, which is
            // why the effect is null-checked.
            switch (m_type)
            {
                case ObjectType.Pot:
                    effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakPot);
                    GameSound.PlayCue(SoundTrack.BrakeGrass);
                    break;
                case ObjectType.Hako:
                    effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BrakeHako);
                    GameSound.PlayCue(SoundTrack.BrakeWood01);

                    break;
                case ObjectType.Rock:
                    effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.BreakRock);
                    GameSound.PlayCue(SoundTrack.BrakeWood01);
                    break;
            }
            if (effect != null)
            {
                for (int cnt = 0; cnt < 1; cnt++)
                {
                    effect.AddParticle(Actor.Position, Vector3.Zero);
                }
            }

            //アイテムが出る
            switch (Actor.AvatarID)
            {
                case (int)EPlayerAvatarID.Key1:
                    {
                        Actor.IsActionControl = true;
                    }
                    break;
                case (int)EPlayerAvatarID.Star:
                    {
                        Actor.IsActionControl = true;
                    }
                    break;
            }


            // The footprint is released with the same offsets init_after used to mark it: one cell
            // for pot and hako, four for rock.
            switch (m_type)
            {
                case ObjectType.Pot:
                case ObjectType.Hako:
                    map.set_remove(Actor.Position, (int)EMapColor.None);
                    break;
                case ObjectType.Rock:
                    {
                        map.set_remove(Actor.Position + Vector3.Left * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.None);
                        map.set_remove(Actor.Position + Vector3.Right * 2.5f + Vector3.Up * 2.5f, (int)EMapColor.None);
                        map.set_remove(Actor.Position + Vector3.Left * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.None);
                        map.set_remove(Actor.Position + Vector3.Right * 2.5f + Vector3.Down * 2.5f, (int)EMapColor.None);
                    }
                    break;
            }

            map.ModifyInstanceDrawPart = true;
        }

        public override bool yarare(Actor attacker, Vector3 hitPoint, AttackInfo attackInfo)
        {
            // Only an attacker driven by ActionControlPerson can break the object. A null attacker
            // or any other controller returns false.
            if (attacker != null)
            {
                ActionControlPerson player = attacker.ActionControl as ActionControlPerson;
                if (player != null)
                {
                    float playerY = player.Actor.Position.Y;
                    // The threshold is the attacker's Y minus 40% of the map unit height. For
                    // example, with a unit height of 5 and the player at Y 10, a pot above Y 8
                    // breaks from any attack, and a pot one unit lower breaks only with a downward
                    // attack.
                    if (Actor.Position.Y > playerY - attacker.Scene.StageMap.UnitSize.Y * 0.4f
                        || attackInfo.Dir == AttackDir.down
                        )
                    {
                        dead_flag();
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool HasHeart
        {
            //入れ物の際はハートは出ない
            get
            {
                // Only a plain pot or hako (avatar None) can drop a heart. Rocks and item holders
                // always return false.
                switch (m_type)
                {
                    case ObjectType.Pot:
                    case ObjectType.Hako:
                        if (Actor.AvatarID == (int)EPlayerAvatarID.None)
                        {
                            // A visible ActionControlStar actor within 10 units suppresses the
                            // heart.
                            foreach (Actor actor in Actor.Scene.Actors)
                            {
                                ActionControlStar ctrl = actor.ActionControl as ActionControlStar;
                                if (ctrl != null)
                                {
                                    if (actor.Visibility)
                                    {
                                        float dist = (Actor.Position - actor.Position).Length();
                                        if (dist < 10)
                                        {
                                            return false;
                                        }
                                    }
                                }

                            }

                            // NextDouble returns a value in [0,1), so RatioHeart is the drop
                            // probability. Each read of this property rolls again.
                            return (LaGraphic.random.NextDouble() < Actor.Scene.RatioHeart);
                        }
                        break;
                }

                return false;
            }
        }

        public override bool HasOneUp
        {
            get
            {
                switch (m_type)
                {
                    case ObjectType.Pot:
                    case ObjectType.Hako:
                        if (Actor.AvatarID == (int)EPlayerAvatarID.None)
                        {
                            // The same star check as HasHeart, with a tighter radius of 5.
                            foreach (Actor actor in Actor.Scene.Actors)
                            {
                                ActionControlStar ctrl = actor.ActionControl as ActionControlStar;
                                if (ctrl != null)
                                {
                                    if (actor.Visibility)
                                    {
                                        float dist = (Actor.Position - actor.Position).Length();
                                        if (dist < 5)
                                        {
                                            return false;
                                        }
                                    }
                                }

                            }
                            // Reading the property changes scene state. A true result clears
                            // Next1UpItem, so a second read returns false until the flag is set
                            // again.
                            if (Actor.Scene.Next1UpItem)
                            {

                                Actor.Scene.Next1UpItem = false;//連続１UPが出ないように制御フラグを返す(次を1UPにする)
                                return true;
                            }

                            return false;
                        }
                        break;
                }

                return false;
            }
        }
        public override int SCORE
        {
            get
            {
                // The score is fixed at 20 for every kind.
                return 20;
            }
        }
        public override int HasCoinNum
        {
            get
            {
                switch (m_type)
                {
                    case ObjectType.Pot:
                    case ObjectType.Hako:
                        // Next(5) gives 0 to 4 with equal odds, mapped to 10, 5, 1, 5 and 3 coins.
                        // Five coins is twice as likely as any other count, and the mean is 24/5 =
                        // 4.8 coins. Each read rolls again, and a rock gets 0.
                        switch (LaGraphic.random.Next(5))
                        { 
                            case 0:
                                return 10;
                            case 1:
                                return 5;
                            case 2:
                                return 1;
                            case 3:
                                return 5;
                            case 4:
                                return 3;
                            
                        }
                        break;
                }
                return 0;
            }
        }
        public override void dead_effect()
        {

            // Pot, hako and rock use the same effect and arguments. A None kind adds no effect.
            switch (m_type)
            {
                case ObjectType.Pot:
                case ObjectType.Hako:
                    Actor.Scene.add_dead_effect((int)EDeadEffectID.Noropppy, Actor.Position, 1.0f, 24, (-1), 1, 0.5f);
                    break;
                case ObjectType.Rock:
                    Actor.Scene.add_dead_effect((int)EDeadEffectID.Noropppy, Actor.Position, 1.0f, 24, (-1), 1, 0.5f);
                    break;
            }
        }

    }
}
