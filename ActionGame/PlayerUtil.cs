/*
 * Defines an action lookup table, a base scene-event lifecycle with a death sequence built on it,
 * two ActionControl subclasses for stage objects, and a family of moving missiles. A scene event
 * runs only between start() and end() or terminate(), and its update() is a no-op while inactive.
 * The Tobira control blends a morph weight on its model and starts the scene's gate event when a
 * grounded, running or standing actor comes within range, while the Dokuro control starts the
 * pickup event on a collision hit. Missiles integrate position from velocity each update, age with
 * m_time, and report expiry through is_destroy().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.ModelEffect;

namespace ActionGame
{
    /// <summary>
    /// Root action node that owns every named action and keeps them both as children and in a name
    /// lookup; it passes null to the base and then makes itself the table reference.
    /// </summary>
    public class ActionTable : ActionNode
    {
        Dictionary<string, ActionNode> m_actions = new Dictionary<string, ActionNode>();
        public ActionTable()
            : base(null)
        {
            m_actionTable = this;
        }

        public Dictionary<string, ActionNode> Actions
        {
            get { return m_actions; }
        }
        /// <summary>
        /// Creates a child node, names it, appends it to the children and indexes it by name; a
        /// name already registered makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public ActionNode add_action(string name)
        {
            ActionNode act = new ActionNode(this);
            act.Name = name;
            m_children.Add(act);
            m_actions.Add(name, act);
            return act;
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown name throws KeyNotFoundException rather than
        /// returning null.
        /// </summary>
        public ActionNode get_action(string name)
        {
            return m_actions[name];
        }
    }

    /// <summary>
    /// Base for timed scene sequences: subclasses override the *_proc hooks, and update() forwards
    /// to update_proc only while m_isActive is true.
    /// </summary>
    public class SceneEvent
    {
        Scene m_scene;
        public Scene Scene { get { return m_scene; } }
        bool m_isActive;
        public bool IsActive 
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }
        public SceneEvent(Scene scene)
        {
            m_scene = scene;
        }

        /// <summary>
        /// start_proc runs before the flag is raised, so the hook still sees the previous IsActive
        /// value; calling start again while active simply reruns start_proc.
        /// </summary>
        public void start() 
        {
            start_proc();
            m_isActive = true;
        }
        public virtual void start_proc()
        {
        }
        public void update(float elapsed)
        {
            if (m_isActive)
            {
                update_proc(elapsed);
            }
        }
        public virtual void update_proc(float elapsed)
        {
        }
        /// <summary>
        /// Clears the flag before calling end_proc, so the hook sees the event as already inactive;
        /// subclasses call this from update_proc to finish themselves.
        /// </summary>
        protected void end()
        {
            m_isActive = false;
            end_proc();
        }
        protected virtual void end_proc()
        {
        }
        /// <summary>
        /// Stops the event without calling end_proc, unlike end().
        /// </summary>
        public virtual void terminate()
        {
            m_isActive = false;
        }
}

    /// <summary>
    /// Death sequence, timed in two ways: m_count counts update calls, while m_time accumulates
    /// elapsed seconds against TimeEvent.
    /// </summary>
    public class SceneEventDead : SceneEvent
    {
        float m_timeEvent = 1.0f;
        public float TimeEvent
        {
            get { return m_timeEvent; }
            set { m_timeEvent = value; }
        }
        float m_time = 0;
        int m_count = 0;
        public SceneEventDead(Scene scene)
            : base(scene)
        {
        }
        float m_moveTime;
        public bool IsFall = false;
        /// <summary>
        /// Unless IsFall is set, freezes the active actor and the scene (both speeds at 0), steps
        /// every actor's frame back by one and plays the cue; in either case the CreateRenga effect
        /// is cleared.
        /// </summary>
        public override void start_proc()
        {
            m_time = 0;
            m_moveTime = 0;
            if (!IsFall)
            {
                Actor actor = Scene.ActiveActor;
                actor.Velocity = Vector3.Zero;
                actor.CurrentPosZ = 3;
                actor.HitBlockFlag = 0x2e;
                Scene.SceneSpeed = 0;
                Scene.EffectSpeed = 0;
                foreach (Actor a in Scene.Actors)
                {
                    a.Frame -= 1;
                }
                //Sound
                GameSound.PlayCue(SoundTrack.Dead01);
            }
            

            m_count = 0;
            {
                ModelEffectNode m = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
                m.Clear();
            }

        }
        /// <summary>
        /// Example at a steady 1/60 s step: the branch below fires on the 31st update (m_time about
        /// 0.52), and the event ends on roughly the 61st, once m_time passes the default TimeEvent
        /// of 1.0.
        /// </summary>
        public override void update_proc(float elapsed)
        {
            m_time += elapsed;
            m_count++;
            if (!IsFall)
            {
                // The SceneSpeed < 1 test makes this one-shot: restoring the speed to 1 stops it
                // running again, so the Dead action and the upward launch velocity of 38 are
                // applied once.
                if (Scene.SceneSpeed < 1 && m_count > 30)
                {
                    Scene.SceneSpeed = 1;
                    Scene.EffectSpeed = 1;
                    Actor actor = Scene.ActiveActor;
                    actor.shift(actor.ActionControl.get_action(ActionControl.EActionID.Dead));
                    actor.Velocity = new Vector3(0, 38, 0);
                    actor.IsGround = false;
                }
                if (m_count > 30)
                {
                    m_moveTime += elapsed;
                    Vector3 pos = Scene.ActiveActor.Position;
                    // Z rises at 20 per second of m_moveTime and is capped at 6, reached after 0.3
                    // s; when IsFall is set the actor is left untouched.
                    pos.Z = Math.Min(6, m_moveTime * 20);
                    Scene.ActiveActor.Position = pos;
                }
            }
            if (m_time > TimeEvent)
            {
                end();
            }
        }
        protected override void end_proc()
        {
        }
    }


    public class ActionControlTobira : ActionControl
    {
        /// <summary>
        /// Caches the shape weight of "model/tobiraA" if the model exists, sets its interpolation
        /// type, and zeroes weight[1] so the morph starts closed.
        /// </summary>
        public override void init_after()
        {
            m_isAttack = false;
            m_attackTime = 0;
            AtModel model = Actor.AttachContext.find_model("model/tobiraA");
            if (null != model)
            {
                m_shapeWeight = model.ShapeWeight;
            }
            if (null != m_shapeWeight)
            {
                m_shapeWeight.m_interpType.Value = (int)LaGraphic.MORPH_INTERP_TYPE.MORPH_INTERP_LINE_SYMMETRY;
                m_shapeWeight.m_weight[1].Value = 0;
                m_shapeWeightValue = m_shapeWeight.m_weight[1].Value;
            }

        }
        LaSys.ShapeWeight m_shapeWeight;
        public bool m_isAttack = false;
        public float m_attackTime= 0;

        public float m_shapeWeightValue;
        /// <summary>
        /// Applies the value computed in update_action; computing and writing are split so the
        /// model receives the weight in the scene pass.
        /// </summary>
        public override void update_scene()
        {
            if (null != m_shapeWeight)
            {
                m_shapeWeight.m_weight[1].Value = m_shapeWeightValue;
            }
        }

        private bool m_isLock = false;
        public bool IsLock { get { return m_isLock; } set { m_isLock = value; } }
        /// <summary>
        /// Advances the morph weight, then checks whether an actor should trigger the gate event,
        /// forces the actor off the ground, and wraps looping frames.
        /// </summary>
        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            if (null != m_shapeWeight)
            {
                if (m_isAttack)
                {
                    // While attacking, the weight follows FloatUtil.zero_hermite over an argument
                    // running from -1 up to 0 during the first second, then holds at 1.
                    m_attackTime += elapsed;
                    if (m_attackTime > 1.0f)
                    {
                        m_shapeWeightValue = 1;
                    }
                    else
                    {
                        m_shapeWeightValue = FloatUtil.zero_hermite(m_attackTime - 1);
                    }
                }
                else
                {
                    // Starts from the weight last written to the model by update_scene, not from
                    // m_shapeWeightValue, so update_scene must run between calls for the value to
                    // advance.
                    m_shapeWeightValue = FloatUtil.to_near(m_shapeWeight.m_weight[1].Value, 0.0f, elapsed);
                }
                if (false == IsLock)
                {
                    if (Actor.Scene.IsSceneEnd == false)
                    {
                        
                        if (Actor.Scene.VSMode)
                        {
                            foreach (Actor vsa in Actor.Scene.VSModeActors)
                            {
                                // Distance is measured in the XY plane only; for example, an actor
                                // at (1, 2, 5) and the gate at the origin give length √5 ≈ 2.24,
                                // which is inside the 2.5 range.
                                Vector3 distance = vsa.Position - Actor.Position;
                                distance.Z = 0;
                                if (Actor.Visibility && vsa.Pause == false && vsa.IsGround && distance.Length() < 2.5f)
                                {
                                    if (vsa.ActiveAction == vsa.ActionControl.get_action(ActionControl.EActionID.Run)
                                        || vsa.ActiveAction == vsa.ActionControl.get_action(ActionControl.EActionID.Stand))
                                    {
                                        if (false == vsa.Scene.IsActiveSceneEvent)//明示存在ならactive入れ替えしない
                                        {
                                            // In VS mode the triggering actor becomes the scene's
                                            // active actor before the gate event starts.
                                            Actor.Scene.ActiveActor = vsa;
                                            vsa.Scene.m_sceneEventThroughGate.start();
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Outside VS mode only the player actor is tested and the active actor
                            // is not changed.
                            Actor actor = Actor.Scene.PlayerActor;
                            Vector3 distance = actor.Position - Actor.Position;
                            distance.Z = 0;
                            if (Actor.Visibility && actor.Pause == false && actor.IsGround && distance.Length() < 2.5f)
                            {
                                if (actor.ActiveAction == actor.ActionControl.get_action(ActionControl.EActionID.Run)
                                    || actor.ActiveAction == actor.ActionControl.get_action(ActionControl.EActionID.Stand))
                                {
                                    if (false == actor.Scene.IsActiveSceneEvent)//明示存在ならactive入れ替えしない
                                    {
                                        actor.Scene.m_sceneEventThroughGate.start();
                                    }
                                }

                            }
                        }
                    }
                }
            }
                // Runs on every update, whether or not a shape weight was found.
                Actor.IsGround = false;

            if (ActiveAction.IsLoop)
            {
                // TotalFrame must be positive or this loop never ends; for example, with
                // TotalFrame 60, Frame 130 becomes 70 and then 10.
                while (Actor.Frame > ActiveAction.TotalFrame)
                {
                    Actor.Frame -= ActiveAction.TotalFrame;
                }
            }
        }

        /// <summary>
        /// Empty override: this control ignores stage planes.
        /// </summary>
        public override void hit_plane(Microsoft.Xna.Framework.Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
        }


        /// <summary>
        /// Always returns false, so missiles never register a hit on this object.
        /// </summary>
        public override bool hit_missile(Missile m)
        {
            return false;
        }


        public override bool isAttack()
        {
            return m_isAttack;
        }
    }
    /// <summary>
    /// Base projectile: position, velocity and radius, an Exist flag that gates update, two
    /// bounding boxes, and optional ground-collision edges that follow the position.
    /// </summary>
    public class Missile
    {
        public BoundingBox m_box = new BoundingBox();
        public BoundingBox m_boxStage = new BoundingBox();
        bool m_exist = false;
        public bool Exist { get { return m_exist; } set { m_exist = value; } }

        protected Vector3 m_pos;
        public Vector3 Position { get { return m_pos; } set { m_pos = value; } }
        protected Vector3 m_vel;
        public Vector3 Velocity { get { return m_vel; } set { m_vel = value; } }
        public float m_radius;


        public Actor m_owner;
        public Actor Owner { get { return m_owner; } set { m_owner = value; } }


        public virtual AttackInfo AttackInfo
        {
            get { return null; }
        }
        public virtual void update(float elapsed)
        {
            if (m_exist)
            {
                m_pos += m_vel * elapsed;
                update_actor_ground_collision();
            }
        }

        public virtual bool is_destroy()
        {
            return false;
        }

        /// <summary>
        /// BoundingBox is a struct, so HitBox and StageBox return copies; changes to them do not
        /// reach m_box or m_boxStage.
        /// </summary>
        public BoundingBox HitBox { get { return m_box; } }
        public BoundingBox StageBox { get { return m_boxStage; } }

        protected Ray[] m_actorGroundCollisionLocal;
        public Ray[] ActorGroundCollisionLocal
        {
            get { return m_actorGroundCollisionLocal; }
            set { m_actorGroundCollisionLocal = value; }
        }
        protected ColiEdge[] m_actorGroundCollisionGlobal;
        public ColiEdge[] ActorGroundCollisionGlobal
        {
            get { return m_actorGroundCollisionGlobal; }
        }
        /// <summary>
        /// Each local ray is offset by the missile position, and the edge is set from that point to
        /// point plus Direction, so Direction is the full segment vector, not a unit vector; the
        /// global array needs at least as many edges as there are local rays.
        /// </summary>
        public void update_actor_ground_collision()
        {
            if (m_actorGroundCollisionLocal != null)
            {
                Vector3 ownerPos = m_pos;
                int count = m_actorGroundCollisionLocal.Length;
                for (int i = 0; i < count; i++)
                {
                    Ray lray = m_actorGroundCollisionLocal[i];
                    Vector3 gpos = lray.Position + ownerPos;
                    Vector3 gdir = lray.Direction;
                    ColiEdge coliRay = m_actorGroundCollisionGlobal[i];
                    coliRay.set_pos(gpos, gpos + gdir);
                }
            }
        }
    }
    /// <summary>
    /// Simple projectile that expires after 2 seconds; its update does not check Exist and does not
    /// move the boxes or edges.
    /// </summary>
    public class MissilePK : Missile
    {
        public float m_time;
        public MissilePK(Vector3 pos, Vector3 vel, float radius)
        {
            m_pos = pos;
            m_vel = vel;
            m_radius = radius;

        }

        public override void update(float elapsed)
        {
            m_pos += m_vel * elapsed;

            m_time += elapsed;
        }
        public override bool is_destroy()
        {
            if (m_time > 2)
            {
                return true;
            }
            return false;
        }
       
        //ゲームプレイ用
        public static void create(Actor owner, MissilePK m, Vector3 pos, Vector3 vel, float radius)
        {
            m.m_pos = pos;
            m.m_vel = vel;
            m.m_radius = radius;
            m.m_time = 0;
            m.Exist = true;
            m.m_owner = owner;
        }
    }



    /// <summary>
    /// Block projectile with a fixed 2.4 half-extent for both boxes regardless of m_radius, two
    /// ground edges, and a 10-second life.
    /// </summary>
    public class MissileBlock : Missile
    {
        public enum CollisionType
        {
            Vertical,
            Holizontal
        }
        public float m_time;
        public override AttackInfo AttackInfo
        {
            get { return s_attackInfo; }
        }

        public override void update(float elapsed)
        {
            if (Exist)
            {
                m_pos += m_vel * elapsed;
                m_time += elapsed;
                m_box.Min = m_pos - Vector3.One * 2.4f;
                m_box.Max = m_pos + Vector3.One * 2.4f;
                m_boxStage.Min = m_pos - Vector3.One * 2.4f;
                m_boxStage.Max = m_pos + Vector3.One * 2.4f;
                update_actor_ground_collision();
            }
        }
        public override bool is_destroy()
        {
            if (m_time > 10)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Allocates two zeroed local rays and a matching ColiEdge for each; create() fills in the
        /// ray shapes.
        /// </summary>
        public MissileBlock(Vector3 pos, Vector3 vel, float radius)
        {
            m_pos = pos;
            m_vel = vel;
            m_radius = radius;
            ActorGroundCollisionLocal = new Ray[2];
            m_actorGroundCollisionGlobal = new ColiEdge[ActorGroundCollisionLocal.Length];
            for (int i = 0; i < m_actorGroundCollisionLocal.Length; i++)
            {
                m_actorGroundCollisionGlobal[i] = new ColiEdge();
            }
        }
        //ゲームプレイ用
        public static void create(Actor owner, MissileBlock m, Vector3 pos, Vector3 vel, float radius, bool isPowerful, CollisionType colType)
        {
            m.m_pos = pos;
            m.m_vel = vel;
            m.m_radius = radius;
            m.m_time = 0;
            m.Exist = true;
            m.m_owner = owner;
            m.m_isPowerful = isPowerful;

            switch (colType)
            {
                case CollisionType.Holizontal:
                    m.m_actorGroundCollisionLocal[0].Position = Vector3.Up * 2.5f + Vector3.Left * 2.5f;
                    m.m_actorGroundCollisionLocal[0].Direction = Vector3.Right * 5f;
                    m.m_actorGroundCollisionLocal[1].Position = Vector3.Up * 2.5f + Vector3.Left * 2.5f;
                    m.m_actorGroundCollisionLocal[1].Direction = Vector3.Right * 5f;
                    break;
                case CollisionType.Vertical:
                    m.m_actorGroundCollisionLocal[0].Position = Vector3.Down * 2.5f + Vector3.Left * 2.5f;
                    m.m_actorGroundCollisionLocal[0].Direction = Vector3.Up * 5f;
                    m.m_actorGroundCollisionLocal[1].Position = Vector3.Up * 2.5f + Vector3.Right * 2.5f;
                    m.m_actorGroundCollisionLocal[1].Direction = Vector3.Down * 5f;
                    break;
            }
            // The edges stand at the block from its first frame, not where its last use left them.
            m.update_actor_ground_collision();
        }
        private bool m_isPowerful = false;
        public bool IsPowerful { get { return m_isPowerful; } set { m_isPowerful = value; } }
        /// <summary>
        /// One AttackInfo shared by every block through the AttackInfo override.
        /// </summary>
        static AttackInfo s_attackInfo = new AttackInfo(2,
            new YarareInfo("YrrAir", 5, 0.3f, 38,1.0f),
            new YarareInfo("YrrAir", 5, 0.3f, 38,1.0f),
            new YarareInfo("YrrAir", 5, 0.3f, 38,1.0f),
            new YarareInfo("YrrAir", 5, 0.3f, 38,1.0f)
            );
    }


    /// <summary>
    /// Coin drop that falls under gravity, is capped at MAX_SPEED, sweeps a single ray sphere for
    /// stage hits, blinks near the end of its life and expires after LIFE_TIME seconds.
    /// </summary>
    public class MissileCoin : Missile
    {
        private const float MAX_SPEED = 50f;
        private const float LIFE_TIME = 5f;

        public int CoinValue;

        public float m_time;

        Vector3 GRAVITY = new Vector3(0, 0.8f, 0);

        //グラフィック用
        public bool Visibility
        {
            // Past 4 s the coin blinks every tenth of a second: at m_time 4.13, (int)41.3 = 41 is
            // odd and the coin is hidden, while at 4.25, 42 is even and it is shown.
            get
            {
                if (Exist)
                {
                    if (m_time > 4.0f)
                    {
                        int i = ((int)(m_time * 10));
                        if ((i & 1) != 0)
                        {
                            return false;
                        }
                        return true;
                    }
                    return true;
                }
                return false;
            }
        }


        //アイテム獲得用
        public bool IsGettable
        {
            // The 0.5 s delay stops a coin from being collected on the frame it spawns.
            get
            {
                if (Exist && m_time > 0.5f)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override bool is_destroy()
        {
            if (m_time > LIFE_TIME)
            {
                return true;
            }
            return false;
        }
        public LaSys.ColiRaySphere[] ColiRaySpheres;

        public MissileCoin(Vector3 pos, Vector3 vel, float radius, int value)
        {
            m_pos = pos;
            m_vel = vel;
            m_radius = radius;
            CoinValue = value;
            ColiRaySpheres = new LaSys.ColiRaySphere[] { new LaSys.ColiRaySphere() };
            ColiRaySpheres[0].m_radius = radius;
        }

        /// <summary>
        /// Falls (GRAVITY a 60th of a second, at most MAX_SPEED) and ages; the sphere sweeps from
        /// the last position to the new one for the stage checks.
        /// </summary>
        public override void update(float elapsed)
        {
            if (Exist)
            {
                m_time += elapsed;
                m_vel -= GRAVITY * elapsed * 60;
                // The cap applies to the whole velocity vector, so falling and sideways speed are
                // scaled down together.
                if (m_vel.Length() > MAX_SPEED)
                {
                    m_vel = Vector3.Normalize(m_vel) * MAX_SPEED;
                }
                ColiRaySpheres[0].m_start = m_pos;
                m_pos += m_vel * elapsed;
                ColiRaySpheres[0].m_end = m_pos;
                m_box.Min = m_pos - Vector3.One * m_radius;
                m_box.Max = m_pos + Vector3.One * m_radius;
            }
        }

        /// <summary>
        /// Bounces off a block face at half speed and is pushed out to touch it.
        /// </summary>
        public void hit_plane(Plane plane, LaSys.ColiRaySphere coliRay, float elapsed)
        {
            // Only motion into the face is changed: subtracting 1.5·d leaves -0.5·d along the
            // normal; for example, velocity (0, -10, 0) against normal (0, 1, 0) gives d = -10 and
            // a new velocity of (0, 5, 0).
            float d = Vector3.Dot(m_vel, plane.Normal);
            if (d < 0)
            {
                m_vel -= plane.Normal * d * 1.5f;
            }
            // DotCoordinate gives the signed distance of the sweep end from the plane, so the push
            // sets that distance to the radius; for example, radius 1 and an end 0.4 above the
            // plane gives a push of 0.6. The end point and the box move by the same amount so
            // later checks use the pushed position.
            Vector3 push = plane.Normal * (coliRay.m_radius - plane.DotCoordinate(coliRay.m_end));
            m_pos += push;
            coliRay.m_end += push;
            m_box.Min += push;
            m_box.Max += push;
        }

        /// <summary>
        /// Resets a coin for reuse, copying the radius into the sweep sphere as well.
        /// </summary>
        public static void create(Actor owner, MissileCoin m, Vector3 pos, Vector3 vel, float radius, int value)
        {
            m.m_pos = pos;
            m.m_vel = vel;
            m.m_radius = radius;
            m.ColiRaySpheres[0].m_radius = radius;
            m.m_time = 0;
            m.Exist = true;
            m.m_owner = owner;
            m.CoinValue = value;
        }
    }
    /// <summary>
    /// Collectible control: each update rebuilds its collision from the actor matrix and starts the
    /// scene's get event when a target touches it.
    /// </summary>
    public class ActionControlDokuro : ActionControl
    {
        public override void init_after()
        {
            return;

        }

        /// <summary>
        /// Tests this actor's "yarare" group against the target's "item_get" group; the plane,
        /// colliders and time from the check are discarded.
        /// </summary>
        public bool hit_check(Actor target)
        {
            Plane plane;
            ColiBase myColi;
            ColiBase hitterColi;
            float elapsed;
            if (Actor.Collision.hit_check(target.Collision, Actor.Collision.find_group("yarare"), target.Collision.find_group("item_get"), out plane, out myColi, out hitterColi, out elapsed))
            {
                return true;
            }
            return false;
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
            // Collision is refreshed before testing so the check uses this frame's pose.
            Actor.Collision.update_actor_collision(Actor.Matrix);
            // No check is made while the actor is hidden or while any scene event is active.
            if (Actor.Visibility && Actor.Scene.IsActiveSceneEvent == false)
            {
                if (Actor.Scene.VSMode)
                {
                    foreach (Actor actor in Actor.Scene.VSModeActors)
                    {

                        if (hit_check(actor))
                        {
                            actor.Scene.m_sceneEventGetDokuro.start();
                            // The break stops the event from being started again for a second
                            // actor in the same update.
                            break;
                        }
                    }
                }
                else 
                {
                    Actor actor = Actor.Scene.PlayerActor;
                    if (hit_check(actor))
                    {
                        actor.Scene.m_sceneEventGetDokuro.start();
                    }
                }
            }
        }

        /// <summary>
        /// Empty overrides: this control ignores stage planes and is never hit by missiles.
        /// </summary>
        public override void hit_plane(Plane plane, Vector3 hitPos, ColiRaySphere coliRay, float elapsed, Vector3 planeVel, Vector3 targetPos)
        {
        }
        public override bool hit_missile(Missile m)
        {
            return false;
        }
    }
}
