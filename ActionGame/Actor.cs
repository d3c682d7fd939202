/*
 * Holds one character's game state (group, status, motion blending, velocity, collision, editor
 * helpers) and advances it once per frame. A frame can run on a dedicated worker thread or inline
 * on the caller. update_info stores the camera, elapsed time and step flag in m_updateData.
 * start_patch_thread wakes the worker, and release_patch_update_wait lets update_shell go on to
 * its patch step, or runs update_motion and update_shell itself when there is no worker.
 * update_motion advances the frame with frame_step, runs input and action logic, wraps or chains
 * actions at their end, plays the two swapped BlendMotion slots filled by shift and
 * set_next_action, and moves the actor.
 */
using System;
using System.Collections.Generic;
using LaSys;
using LaSys.Modifier;
using LaSys.Device;
using LaSys.Controller;
using LaSys.Control;
using Nullable = System.Nullable;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;

namespace ActionGame
{
    public partial class Actor : LaRenderObj
    {
        /// <summary>
        /// Owning scene. modify_exist and the Exist toggle add and remove actors through its Actors
        /// list, update_position queries its StageMap, and selecting the actor makes it the scene's
        /// ActiveActor.
        /// </summary>
        Scene m_scene;
        #region キャラクターのデータ
        /// <summary>
        /// Passed unchanged as the block-flag argument of every StageMap collision query in
        /// update_position; its bits are interpreted by StageMap.
        /// </summary>
        int m_hitBlockFlag = 126;
        /// <summary>
        /// Selects the update_position branch. Monster type uses StageMap.collision_check, human
        /// type uses the side-sphere queries, and None skips collision movement entirely.
        /// </summary>
        CollisionType m_coliType = CollisionType.MonsterType;
        /// <summary>
        /// Count follows the four real groups, so its integer value equals the number of groups
        /// (4).
        /// </summary>
        public enum EGroup
        {
            Player,
            Rival,
            Enemy,
            Object,
            Count,
        }
        public EGroup Group
        {
            get;
            set;
        }
        /// <summary>
        /// None makes update_position return before any movement is applied, so an actor with this
        /// type does not move on that path even with a non-zero velocity.
        /// </summary>
        public enum CollisionType
        {
            None,
            HumanType,
            MonsterType,
        }

        /// <summary>
        /// Created once per actor and exposed read-only; callers position it, the actor itself
        /// never updates it here.
        /// </summary>
        AudioEmitter m_audioEmitter = new AudioEmitter();

        public int m_avatarID;
        public int m_prevAvatarID;
        /// <summary>
        /// Starts at -1, unlike the other avatar IDs, which start at 0.
        /// </summary>
        public int m_modifyAvatarID = -1;
        /// <summary>
        /// Fixed-size flag tables (100 and 10 entries); the setters replace the whole array rather
        /// than copying into it.
        /// </summary>
        public bool[] m_haveAvatar = new bool[100];
        public bool[] m_haveDokuro = new bool[10];

        // 操作
        GamePadControl m_pad;
        /// <summary>
        /// Chosen action controller; reset, update_action, update_input, update_position and
        /// change_avatar all go through it when it is set.
        /// </summary>
        ActionControl m_actionControl;
        /// <summary>
        /// When set and no replay is loaded, update_input lets this AI drive the actor instead of
        /// the action controller's own input.
        /// </summary>
        CharaAI m_charAI;

        // ステータス
        int m_HP = 10;
        /// <summary>
        /// Counts down by one on every update_motion call, even while paused, and stops at zero.
        /// </summary>
        int m_damageCount = 0;
        /// <summary>
        /// When the active action has YARARE_MOVE at the previous frame, its Stiff value scales how
        /// fast frame_step advances the frame.
        /// </summary>
        YarareInfo m_prevYarareInfo;
        float m_downStiff;
        #endregion

        // データ
        Dictionary<string, ActionTable> m_actionTables = new Dictionary<string, ActionTable>();
        /// <summary>
        /// Character data assigned from outside; not read by this class.
        /// </summary>
        CharacterData m_charData;
        /// <summary>
        /// Recomputed by update_for_render_matrix as an axis-aligned cube centred on Position.
        /// </summary>
        BoundingBox m_bbox = new BoundingBox();
        /// <summary>
        /// Half the edge length of that cube, not the full size.
        /// </summary>
        float m_bboxSize = 10;
        public Scene Scene
        {
            get { return m_scene; }
        }
        public int HitBlockFlag
        {
            get { return m_hitBlockFlag; }
            set { m_hitBlockFlag = value; }
        }
        public CollisionType ColiType
        {
            get { return m_coliType; }
            set { m_coliType = value; }
        }
        public AudioEmitter AudioEmitter
        {
            get { return m_audioEmitter; }
        }
        public int AvatarID
        {
            get
            {
                return m_avatarID;
            }
            set
            {
                m_avatarID = value;
            }
        }
        public int PrevAvatarID
        {
            get
            {
                return m_prevAvatarID;
            }
            set
            {
                m_prevAvatarID = value;
            }
        }
        public int ModifyAvatarID
        {
            get
            {
                return m_modifyAvatarID;
            }
            set
            {
                m_modifyAvatarID = value;
            }
        }
        public bool[] HaveAvatar
        {
            get
            {
                return m_haveAvatar;
            }
            set
            {
                m_haveAvatar = value;
            }
        }
        public bool[] HaveDokuro
        {
            get
            {
                return m_haveDokuro;
            }
            set
            {
                m_haveDokuro = value;
            }
        }
        public GamePadControl GamePad
        {
            get
            {
                return m_pad;
            }
            set
            {
                m_pad = value;
            }
        }
        public ActionControl ActionControl
        {
            get
            {
                return m_actionControl;
            }
            set
            {
                m_actionControl = value;
            }
        }
        public CharaAI CharaAI
        {
            get
            {
                return m_charAI;
            }
            set
            {
                m_charAI = value;
            }
        }
        public int HP
        {
            get
            {
                return m_HP;
            }
            set
            {
                m_HP = value;
            }
        }
        /// <summary>
        /// Live only while HP is strictly positive; zero or negative HP counts as dead. reset
        /// restores HP to 10.
        /// </summary>
        public bool IsLive
        {
            get
            {
                return m_HP > 0;
            }
        }
        public int DamageCount
        {
            get
            {
                return m_damageCount;
            }
            set
            {
                m_damageCount = value;
            }
        }
        public YarareInfo PrevYarareInfo
        {
            get
            {
                return m_prevYarareInfo;
            }
            set
            {
                m_prevYarareInfo = value;
            }
        }
        public float DownStiff
        {
            get
            {
                return m_downStiff;
            }
            set
            {
                m_downStiff = value;
            }
        }
        public Dictionary<string, ActionTable> ActionTables
        {
            get
            {
                return m_actionTables;
            }
        }
        public CharacterData CharData
        {
            get
            {
                return m_charData;
            }
            set
            {
                m_charData = value;
            }
        }
        public BoundingBox BBox
        {
            get
            {
                return m_bbox;
            }
        }
        public float BBoxSize
        {
            get
            {
                return m_bboxSize;
            }
            set
            {
                m_bboxSize = value;
            }
        }

        /// <summary>
        /// Searches every loaded table in dictionary enumeration order and returns the first match,
        /// so a name present in several tables resolves to whichever table is enumerated first;
        /// returns null when no table has it.
        /// </summary>
        public ActionNode get_action(string name)
        {
            ActionNode action = null;
            foreach (KeyValuePair<string, ActionTable> pair in m_actionTables)
            {
                if (pair.Value.ActionTable.Actions.TryGetValue(name, out action))
                {
                    return action;
                }
            }
            return null;
        }
        // 現在のアクション
        ActionNode m_activeAction;
        /// <summary>
        /// Setting this only swaps the node; it does not change the playing motion, so transitions
        /// that should also change motion go through shift, shift_no_blend or set_next_action.
        /// </summary>
        public ActionNode ActiveAction
        {
            get
            {
                return m_activeAction;
            }
            set
            {
                m_activeAction = value;
            }
        }
        // 通信先
        ActionNode m_netTargetAction;
        public ActionNode NetTargetAction
        {
            get
            {
                return m_netTargetAction;
            }
            set
            {
                m_netTargetAction = value;
            }
        }
        float m_netTargetFrame;
        public float NetTargetFrame
        {
            get
            {
                return m_netTargetFrame;
            }
            set
            {
                m_netTargetFrame = value;
            }
        }

        // 姿勢モーション
        PoseMotion m_prevMotionPose;

        /// <summary>
        /// The two blend slots are reused rather than reallocated: each shift turns the current
        /// slot into the previous one and recycles the old previous slot as the new current one.
        /// </summary>
        BlendMotion m_prevMotion = new BlendMotion();
        BlendMotion m_curMotion = new BlendMotion();

        // ブレンドさせるフレーム数
        float m_shiftFrame = 0;
        // 次のアクションへブレンドさせるフレーム
        float m_nextBlendFrame;

        /// <summary>
        /// Drops both slots. Until a later shift assigns a motion, play_motion finds no motion in
        /// either slot and plays nothing.
        /// </summary>
        public void reset_blend_motion()
        {
            m_prevMotion = new BlendMotion();
            m_curMotion = new BlendMotion();
        }

        /// <summary>
        /// Forwarded to every BlendMotion play call in play_motion.
        /// </summary>
        bool m_haraMove = true;
        public bool IsHaraMove
        {
            get
            {
                return m_haraMove;
            }
            set
            {
                m_haraMove = value;
            }
        }

        /// <summary>
        /// Prepares a blend into the end of the running action: the given node's motion goes into
        /// the previous slot and the outgoing action's NextBlend is recorded, which routes
        /// play_motion into its next-blend branch. Needs ActiveAction to be set whenever node is
        /// not null.
        /// </summary>
        public void next_blend(ActionNode node)
        {
            if (node != null)
            {
                m_nextBlendFrame = ActiveAction.NextBlend;
                m_prevMotion.reset();
                m_prevMotion.Motion = node.Motion;
                m_prevMotion.MotionSub = null;
                // Mirrors the turn that term_prev_action will later apply, so the blended-in
                // motion already faces the new direction.
                if (ActiveAction.check_flag(ActionFlag.TURN_180))
                {
                    m_prevMotion.AngleY = 180;
                }
            }
        }
        /// <summary>
        /// Cleared at the start of every shift call, including a call with a null node.
        /// </summary>
        ShiftParam m_decideShift;
        public ShiftParam DecideShift
        {
            get
            {
                return m_decideShift;
            }
            set
            {
                m_decideShift = value;
            }
        }

        /// <summary>
        /// Makes a TURN_180 action's turn permanent when leaving it: the controller is told to
        /// turn, the current slot is rotated 180 degrees and the root rotation gets +180 folded
        /// back through limit_angle. Callers run it before swapping slots, so the rotation lands on
        /// the outgoing motion.
        /// </summary>
        public void term_prev_action()
        {
            if (ActiveAction != null && ActiveAction.check_flag(ActionFlag.TURN_180))
            {
                if (ActionControl != null)
                {
                    ActionControl.turn();
                }
                m_curMotion.AngleY = 180;
                Skeleton.RootTransformObj.m_rot.Y =
                    LaSys.FloatUtil.limit_angle(Skeleton.RootTransformObj.m_rot.Y + 180);
            }
        }
        /// <summary>
        /// Switches to node with a cross-fade. The outgoing current slot becomes the previous slot
        /// and the recycled slot starts node's motion; shift frame, action frame and next-blend
        /// frame restart at zero, so play_motion fades in over the node's ShiftBlend frames. A null
        /// node changes nothing except clearing DecideShift.
        /// </summary>
        public void shift(ActionNode node)
        {
            m_decideShift = null;

            if (node != null)
            {
                // Must run before ActiveAction is replaced, because it checks the flags of the
                // action being left.
                term_prev_action();

                ActiveAction = node;

                BlendMotion tmp = m_prevMotion;
                m_prevMotion = m_curMotion;
                tmp.reset();

                // Once update_motion has created the pose snapshot, the previous slot plays that
                // snapshot instead of the outgoing motion, so the fade starts from the exact last
                // pose. The snapshot reads from change_body when present, otherwise from the
                // skeleton itself.
                if (m_prevMotionPose != null)
                {
                    LaSkeleton skel = Skeleton as LaSkeleton;
                    if (skel != null)
                    {
                        if (skel.change_body != null)
                        {
                            m_prevMotionPose.pose_info = skel.change_body;
                        }
                        else
                        {
                            m_prevMotionPose.pose_info = skel;
                        }
                        m_prevMotion.Motion = m_prevMotionPose;
                    }
                }
                tmp.Motion = node.Motion;
                tmp.MotionSub = null;
                m_curMotion = tmp;
                m_shiftFrame = 0;
                m_frameNo = 0;
                m_nextBlendFrame = 0;
            }
        }
        /// <summary>
        /// Same slot swap as shift, but when the pose snapshot exists the previous slot's motion is
        /// cleared, so play_motion plays only the new motion with no fade. Before the first
        /// update_motion the snapshot is still null and the outgoing motion stays in the previous
        /// slot. DecideShift is left untouched.
        /// </summary>
        public void shift_no_blend(ActionNode node)
        {
            if (node != null)
            {
                term_prev_action();

                ActiveAction = node;

                BlendMotion tmp = m_prevMotion;
                m_prevMotion = m_curMotion;
                tmp.reset();

                if (m_prevMotionPose != null)
                {
                    m_prevMotion.Motion = null;
                }
                tmp.Motion = node.Motion;
                tmp.MotionSub = null;
                m_curMotion = tmp;
                m_shiftFrame = 0;
                m_frameNo = 0;
                m_nextBlendFrame = 0;
            }
        }

        /// <summary>
        /// Called by update_motion once a non-looping action runs past its TotalFrame. Needs
        /// ActiveAction to be set. If the action names a successor, both slots are kept but the
        /// previous one is emptied, so the successor starts without a cross-fade; otherwise the
        /// frame is held at the motion's last frame.
        /// </summary>
        public void set_next_action()
        {
            ActionNode nextAction = ActiveAction.get_next_action(this);
            if (nextAction != null)
            {
                // A TURN_180 action applies its turn here as well, because this path does not go
                // through term_prev_action.
                if (ActiveAction != null && ActiveAction.check_flag(ActionFlag.TURN_180))
                {
                    if (ActionControl != null) 
                    {
                        ActionControl.turn();
                    }
                    Skeleton.RootTransformObj.m_rot.Y =
                        LaSys.FloatUtil.limit_angle(Skeleton.RootTransformObj.m_rot.Y + 180);
                }

                m_nextBlendFrame = ActiveAction.NextBlend;
                ActiveAction = nextAction;
                m_curMotion.Motion = ActiveAction.Motion;
                m_curMotion.MotionSub = null;

                m_prevMotion.Motion = null;
                m_prevMotion.MotionSub = null;

                // 値を残すことで補間する
                m_prevFrame -= m_frameNo;
                m_frameNo = 0;
                m_nextBlendFrame = 0;
            }
            else
            //終了したアクションを残す
            if (m_curMotion != null && m_curMotion.Motion != null)
            {
                // With no successor, the frame is pinned to the motion's TotalFrame, so the last
                // pose keeps playing instead of running past the end.
                m_frameNo = m_curMotion.TotalFrame;
            }
        }
        // アクターの当たり判定シェルを表示するか
        public BoolObj m_shellActive = new BoolObj(true);
        public bool ShellActive
        {
            get
            {
                return m_shellActive.Value;
            }
            set
            {
                m_shellActive.Value = value;
            }
        }
        /// <summary>
        /// Passed to update_shell on both the worker and the inline path.
        /// </summary>
        ConstructionHistory m_constructionMode = ConstructionHistory.EDIT_VTX_CHAIN_SHAPE;
        public ConstructionHistory ConstructionMode
        {
            get
            {
                return m_constructionMode;
            }
            set
            {
                m_constructionMode = value;
            }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        int m_vramShellID;
        public int VramShellID
        {
            get
            {
                return m_vramShellID;
            }
        }

       
        /// <summary>
        /// Non-null only when the constructor's useHTH is 3 or 4. init_thread starts a worker only
        /// in that case; otherwise the frame runs inline in release_patch_update_wait.
        /// </summary>
        int[] m_useThread;

        /// <summary>
        /// Frame position inside the active action, counted at 60 per second because frame_step
        /// multiplies elapsed by 60.
        /// </summary>
        float m_frameNo;
        /// <summary>
        /// Per-second velocity. update_position scales X and Y by elapsed during collision movement
        /// and applies Z separately at the end.
        /// </summary>
        public Vector3 m_velocity = Vector3.Zero;
        public Vector3 Velocity
        {
            get
            {
                return m_velocity;
            }
            set
            {
                m_velocity = value;
            }
        }
        public float VelocityX
        {
            get
            {
                return m_velocity.X;
            }
            set
            {
                m_velocity.X = value;
            }
        }
        public float VelocityY
        {
            get
            {
                return m_velocity.Y;
            }
            set
            {
                m_velocity.Y = value;
            }
        }
        public float VelocityZ
        {
            get
            {
                return m_velocity.Z;
            }
            set
            {
                m_velocity.Z = value;
            }
        }

        /// <summary>
        /// Displacement gathered during a frame: update_motion adds half of the transformed root
        /// motion, update_position consumes it and then resets it to zero.
        /// </summary>
        public Vector3 m_osiaiMove = Vector3.Zero;
        public Vector3 OsiaiMove
        {
            get
            {
                return m_osiaiMove;
            }
            set
            {
                m_osiaiMove = value;
            }
        }

        /// <summary>
        /// update_position clears this at the start of any step with positive elapsed time and
        /// hands it by reference to update_position_actor_ground.
        /// </summary>
        bool m_isGround = true;
        public bool IsGround
        {
            get
            {
                return m_isGround;
            }
            set
            {
                m_isGround = value;
            }
        }

        /// <summary>
        /// Added to the movement only while IsGround is true, both in the combined move and in each
        /// per-axis pass.
        /// </summary>
        public Vector3 m_groundVelocity = Vector3.Zero;
        public Vector3 GroundVelocity
        {
            get 
            { 
                return m_groundVelocity; 
            }
            set 
            {
                m_groundVelocity = value; 
            }
        }
        //--------------------------------------------------------------
        #region エディタ
        #region ポーズコントロール
        Editor.PoseControl m_poseControl;
        /// <summary>
        /// Null unless toggle_pose_control created it; while present it is updated, applied to the
        /// skeleton and drawn every frame.
        /// </summary>
        public Editor.PoseControl PoseControl
        {
            get
            {
                return m_poseControl;
            }
        }
        /// <summary>
        /// Created in the constructor.
        /// </summary>
        Sprite m_poseIcon;
        #endregion
        #region ポーズオフセット
        Editor.PoseOffset m_poseOffset;
        public Editor.PoseOffset PoseOffset
        {
            get
            {
                return m_poseOffset;
            }
        }

        /// <summary>
        /// Once created, update_motion applies this offset to the skeleton on every non-paused
        /// step.
        /// </summary>
        public void make_pose_offset()
        {
            m_poseOffset = new Editor.PoseOffset();
        }
        #endregion
        #region 環境エディタ
        Editor.EnvlSetting m_envlSetting;
        public Editor.EnvlSetting EnvlSetting
        {
            get
            {
                return m_envlSetting;
            }
        }
        /// <summary>
        /// Creating this enables the environment editor's per-frame update in update_motion and its
        /// drawing in draw.
        /// </summary>
        public void init_envl_setting()
        {
            m_envlSetting = new Editor.EnvlSetting(this);
        }
        #endregion
        #region シェルエディタ
        Editor.ShellEditor m_shellEditor;
        public Editor.ShellEditor ShellEditor
        {
            get
            {
                return m_shellEditor;
            }
        }
        /// <summary>
        /// Creates the shell editor bound to this actor.
        /// </summary>
        public void init_shell_editor()
        {
            m_shellEditor = new Editor.ShellEditor(this);
        }
        #endregion
        #region トークエディタ
        /// <summary>
        /// Created with the actor and advanced by update_motion using the time-scaled elapsed, even
        /// while paused.
        /// </summary>
        TalkPlay m_talkPlay = new TalkPlay();

        public TalkPlay TalkPlay
        {
            get { return m_talkPlay; }
        }

        Editor.TalkEditor m_talkEditor;
        /// <summary>
        /// Creates the talk editor and lets it initialise itself.
        /// </summary>
        public void init_talk_editor()
        {
            m_talkEditor = new Editor.TalkEditor(this);
            m_talkEditor.init_talk_editor();
        }
        #endregion
        #endregion
        //--------------------------------------------------------------

        #region コリジョン関連
        ActorGimmick m_gimmick;
        public ActorGimmick Gimmick
        {
            get
            {
                return m_gimmick;
            }
        }

        /// <summary>
        /// Filled by load_collision; update_position, OsiaiGroup and is_ray_hit all read the groups
        /// and rays it produces.
        /// </summary>
        ActorCollision m_coli;
        public ActorCollision Collision
        {
            get
            {
                return m_coli;
            }
        }

        /// <summary>
        /// When true, and the actor has an action controller, collision data and a ray,
        /// update_motion moves it through update_position; otherwise it only adds Velocity times
        /// elapsed to Position.
        /// </summary>
        bool m_isCollide = true;
        public bool IsCollide
        {
            get
            {
                return m_isCollide;
            }
            set
            {
                m_isCollide = value;
            }
        }

        bool m_isActorCollisionEnable = true;
        public bool IsActorCollisionEnable
        {
            get
            {
                return m_isActorCollisionEnable;
            }
            set
            {
                m_isActorCollisionEnable = value;
            }
        }
        // 足先の接触判定
        Ray[] m_actorGroundCollisionLocal;
        public Ray[] ActorGroundCollisionLocal
        {
            get
            {
                return m_actorGroundCollisionLocal;
            }
            set
            {
                m_actorGroundCollisionLocal = value;
            }
        }
        /// <summary>
        /// World-space edges rebuilt from the local rays by update_actor_ground_collision.
        /// </summary>
        ColiEdge[] m_actorGroundCollisionGlobal;
        public ColiEdge[] ActorGroundCollisionGlobal
        {
            get
            {
                return m_actorGroundCollisionGlobal;
            }
        }
        /// <summary>
        /// Builds one world edge per local ray. The edge array is allocated on first use and then
        /// reused; each ray origin is offset by Position only (no rotation), and the edge ends at
        /// origin plus Direction. For example, a ray at (0,-2,0) with direction (0,-5,0) on an
        /// actor at (10,20,0) gives the edge (10,18,0) to (10,13,0). With no local rays the global
        /// edges are dropped.
        /// </summary>
        public void update_actor_ground_collision()
        {
            if (m_actorGroundCollisionLocal != null)
            {
                if (m_actorGroundCollisionGlobal == null)
                {
                    m_actorGroundCollisionGlobal = new ColiEdge[m_actorGroundCollisionLocal.Length];
                    for (int i = 0; i < m_actorGroundCollisionLocal.Length; i++)
                    {
                        m_actorGroundCollisionGlobal[i] = new ColiEdge();
                    }
                }
                Vector3 pos = Position;
                int num = m_actorGroundCollisionLocal.Length;
                for (int i = 0; i < num; i++)
                {
                    Ray local = m_actorGroundCollisionLocal[i];
                    Vector3 global = local.Position + pos;
                    Vector3 dir = local.Direction;
                    ColiEdge edge = m_actorGroundCollisionGlobal[i];
                    edge.set_pos(global, global + dir);
                }
            }
            else
            {
                m_actorGroundCollisionGlobal = null;
            }
        }
        #endregion

        //--------------------------------------------------------------

        #region アクションのアップデートを止める
        bool m_isActionControl = true;
        /// <summary>
        /// False skips update_action, so input and action logic stop, while frames still advance
        /// and the motion still plays.
        /// </summary>
        public bool IsActionControl
        {
            get
            {
                return m_isActionControl;
            }
            set
            {
                m_isActionControl = value;
            }
        }
        #endregion

        #region 入力受け付けを止める
        bool m_isInputEnable = true;
        /// <summary>
        /// False still calls start_input but feeds no replay, AI or controller input.
        /// </summary>
        public bool IsInputEnable
        {
            get
            {
                return m_isInputEnable;
            }
            set
            {
                m_isInputEnable = value;
            }
        }
        #endregion

        #region 地形カメラとの距離
        /// <summary>
        /// Passed as the depth slot to every StageMap query; reset sets it back to 2.
        /// </summary>
        public int m_curPosZ = 2;
        public int CurrentPosZ
        {
            get
            {
                return m_curPosZ;
            }
            set
            {
                m_curPosZ = value;
            }
        }
        #endregion

        #region ぶっ飛ばしコリジョン
        /// <summary>
        /// Group looked up by name in load_collision; is_ray_hit tests only its spheres.
        /// </summary>
        ColiGroup m_coliYarareGroup;
        public ColiGroup YarareGroup
        {
            get
            {
                return m_coliYarareGroup;
            }
        }
        #endregion

        #region 押し合いコリジョン
        ColiGroup m_coliOsiaiGroup;
        ColiGroup m_coliOsiaiCrouchGroup;
        /// <summary>
        /// Returns the crouch group while the active action has CROUCH and a crouch group was
        /// loaded; in every other case it returns the normal group.
        /// </summary>
        public ColiGroup OsiaiGroup
        {
            get
            {
                // しゃがみ
                if (
                    m_activeAction != null &&
                    m_activeAction.check(ActiveFlags.CROUCH))
                {
                    if (
                        m_coliOsiaiCrouchGroup != null)
                    {
                        return m_coliOsiaiCrouchGroup;
                    }
                }
                return m_coliOsiaiGroup;
            }
        }
        #endregion

        #region アバターコントロール
        Editor.AvatarControl m_avatarControl;
        public Editor.AvatarControl AvatarControl
        {
            get
            {
                return m_avatarControl;
            }
        }
        /// <summary>
        /// Switches the worn avatar. After resetting to defaults, a merge model already cached
        /// under the unit's name is reused through load_fast; otherwise the actor is hidden, the
        /// default set and then the unit asset are loaded, and meshes are merged into the skeleton.
        /// The ID is stored and the controller notified afterwards.
        /// </summary>
        public void change_avatar(int avatarID)
        {
            AvatarControl.set_default();
            string szAssetName = AvatarControl.SaveData.Units[avatarID].Name;

            MergeModel mm;
            if (AttachContext.StoredMergeModel.TryGetValue(szAssetName, out mm))
            {
                AvatarControl.load_fast(mm, AvatarControl.SaveData.Units[avatarID].Name);
            }
            else
            {
                AttachContext.visibility = false;
                AvatarControl.load("default", true);
                AvatarControl.load(szAssetName, false);
                AttachContext.merge_mesh(Skeleton);
            }
            AvatarID = avatarID;
            if (ActionControl != null)
            {
                ActionControl.event_avatar_change();
            }
        }
        #endregion

        //--------------------------------------------------------------
        WindowSys.Window m_actorWindow;
        public WindowSys.Window ActorWindow
        {
            get { return m_actorWindow; }
        }

        /// <summary>
        /// Standalone motion played by update_motion only when there is no active action.
        /// </summary>
        LaSys.BaseMotion m_lbxMotion;
        public BaseMotion Motion
        {
            get
            {
                return m_lbxMotion;
            }
            set
            {
                m_lbxMotion = value;
            }
        }

        #region フレーム

        /// <summary>
        /// Frame value before the latest frame_step; update_motion captures it so update_action and
        /// YARARE_MOVE checks see the span just advanced.
        /// </summary>
        public float m_prevFrame = 0;
        public float PrevFrame
        {
            get
            {
                return m_prevFrame;
            }
            set
            {
                m_prevFrame = value;
            }
        }
        public float Frame
        {
            get
            {
                return m_frameNo;
            }
            set
            {
                m_frameNo = value;
            }
        }
        #endregion
        #region 存在

        /// <summary>
        /// BoolObj so the actor window's Exist value edits it directly; the window's handler then
        /// reacts to the new value.
        /// </summary>
        public BoolObj m_exist = new BoolObj(true);
        public bool IsExist
        {
            get
            {
                return m_exist.Value;
            }
            set
            {
                m_exist.Value = value;
            }
        }
        /// <summary>
        /// Acts only when the value actually changes. It re-adds the scene's stored actor of the
        /// same name (not necessarily this instance) or removes this one, then re-initialises
        /// GpuMemory with the number of actors that have shells; for example three actors of which
        /// two have shells give GpuMemory.init(2).
        /// </summary>
        public void modify_exist(bool exist) 
        {
            if (IsExist != exist)
            {
                m_exist.Value = exist;

                if (IsExist)
                {
                    Scene.Actors.Add(Scene.get_stored_actor(Name));
                }
                else
                {
                    Scene.Actors.Remove(this);
                }
                int count = 0;
                foreach (Actor actor in Scene.Actors)
                {
                    if (actor.AttachContext.Shells.Count > 0)
                    {
                        count++;
                    }
                }
                GpuMemory.init(count);
            }
        }
        #endregion

        #region ポーズ
        /// <summary>
        /// Bound to the actor window. While true, update_motion and update_param skip movement and
        /// animation unless absStep is set.
        /// </summary>
        public BoolObj m_pause = new BoolObj(false);
        public bool Pause
        {
            get
            {
                return m_pause.Value;
            }
            set
            {
                m_pause.Value = value;
            }
        }
        /// <summary>
        /// Multiplies elapsed only inside update_motion; 0.5 halves action speed, movement and talk
        /// playback there, while update_param and update_shell still receive the unscaled time.
        /// </summary>
        public float m_timeSpeed = 1.0f;
        public float TimeSpeed
        {
            get
            {
                return m_timeSpeed;
            }
            set
            {
                m_timeSpeed = value;
            }
        }
        #endregion

        #region モーションID
        /// <summary>
        /// Stored for callers; not read here.
        /// </summary>
        int m_motionID;
        public int MotionID
        {
            get
            {
                return m_motionID;
            }
            set
            {
                m_motionID = value;
            }
        }
        #endregion

        #region スレッド
        /// <summary>
        /// State shared between the main thread and the worker. The plain fields are written by
        /// update_info before start_patch_thread wakes the worker; the three volatile flags carry
        /// the handshake.
        /// </summary>
        class UpdateThreadData
        {
            public Actor m_actor;
            public Camera m_camera;
            public float m_elapsed;
            public bool m_absStep;

            /// <summary>
            /// Set by release or exit_thread; ends the worker loop and also ends update_shell's
            /// patch wait.
            /// </summary>
            public volatile bool m_threadEnd;
            /// <summary>
            /// Set by release_patch_update_wait; update_shell waits on it before update_patch, and
            /// start_patch_thread clears it each frame.
            /// </summary>
            public volatile bool m_updatePatch;
            /// <summary>
            /// Starts true so a new worker idles. start_patch_thread clears it, and the worker sets
            /// it again when its pass is finished, which is what is_terminate_update reports.
            /// </summary>
            public volatile bool m_threadPause = true;
        }
        UpdateThreadData m_updateData = new UpdateThreadData();
        /// <summary>
        /// Null when no worker runs; release_patch_update_wait uses that to run the frame inline.
        /// </summary>
        Thread m_updateThread;

        
        #endregion
        //--------------------------------------------------------------
        public Actor(
            string name, 
            Scene scene,
            int vramShellID,
            int useHTH,
            string folderName, 
            string alphaFolderName)
            : base(folderName, alphaFolderName)
        {
            // m_name is the name later used by modify_exist and the toggle handler to fetch the
            // stored actor.
            m_name = name;
            m_scene = scene;
            m_vramShellID = vramShellID;

            // Only useHTH values 3 and 4 enable a worker thread; any other value, such as 0 or 5,
            // leaves m_useThread null.
            if (useHTH >= 3 &&
                useHTH < 5)
            {
                m_useThread = new int[] { useHTH };
            }
            m_gimmick = new ActorGimmick(this);
            m_coli = new ActorCollision();

            // The debug window binds Visibility, Pause and Exist straight to their BoolObj fields,
            // so editing them there changes the actor without going through its properties.
            m_actorWindow = WindowSys.add_window(m_name);
            m_actorWindow.Name = m_name;
            m_actorWindow.Head.Name = m_name;
            m_actorWindow.add_value("Visibility", m_visibility);
            m_actorWindow.add_value("Pause", m_pause);
            WindowSys.Button btn = m_actorWindow.add_button("SelectActor");
            btn.EventModifyParam +=
                new WindowSys.ModifyParamHandler(push_button_select_actor);

            WindowSys.Button btnSetIdentity = m_actorWindow.add_button("SetIdentity");
            btnSetIdentity.EventModifyParam +=
                new WindowSys.ModifyParamHandler(push_button_set_identity);
            //存在を切り替える
            WindowSys.Value valueExist = m_actorWindow.add_value("Exist", m_exist);
            // By the time this handler runs the bound BoolObj already holds the new value, so
            // push_button_toggle_actor reads the changed IsExist.
            valueExist.EventModifyParam +=
                new WindowSys.ModifyParamHandler(push_button_toggle_actor);
            //--------------------------------------------------
            // エディタ
            //--------------------------------------------------
            m_poseIcon = new Sprite("PoseControl");
        }
        /// <summary>
        /// Restores visibility, collision, action control, identity transform, depth slot 2 and HP
        /// 10, and clears the blend slots. The Stand action is assigned directly rather than
        /// through shift, so no motion plays until a later shift or set_next_action puts one in a
        /// slot.
        /// </summary>
        public void reset()
        {
            Visibility = true;
            IsCollide = true;
            IsActionControl = true;
            Matrix = Matrix.Identity;
            if (m_actionControl != null)
            {
                ActiveAction =
                    m_actionControl.get_action(ActionGame.ActionControl.EActionID.Stand);
            }
            CurrentPosZ = 2;
            HP = 10;
            reset_blend_motion();
        }
        /// <summary>
        /// Clears the selected model and, when the active camera is a PlayerOfsCamera, retargets it
        /// with the given interpolation settings and raises its height offset to the Y of skeleton
        /// node 1. The scene's active actor is then set to this actor.
        /// </summary>
        public void push_button_select_actor(object o, EventArgs e)
        {
            AttachContext.SelectModel = null;
            Camera cam = m_scene.ActiveCamera;
            PlayerOfsCamera ofs = cam as PlayerOfsCamera;
            if (ofs != null)
            {
                ofs.change_target(
                    new SCamInterp(2, 0),
                    new SCamInterp(2, 0),
                    new SCamInterp(1, 0),
                    new SCamInterp(1, 0));

                Vector3 headPos = Vector3.Zero;
                Skeleton.get_global_pos(1, ref headPos);
                ofs.HeightOfs = headPos.Y;
            }
            m_scene.ActiveActor = this;
        }
        /// <summary>
        /// Resets the transform to identity.
        /// </summary>
        public void push_button_set_identity(object o, EventArgs e)
        {
            Matrix = Matrix.Identity;
        }
        /// <summary>
        /// Runs after the window changes Exist and applies the new value: re-adds the stored actor
        /// of this name or removes this one, then recounts actors with shells for GpuMemory.init.
        /// Unlike modify_exist it does not compare against an earlier value.
        /// </summary>
        public void push_button_toggle_actor(object o, EventArgs e)
        {
            if (IsExist)
            {
                Scene.Actors.Add(Scene.get_stored_actor(Name));
            }
            else
            {
                Scene.Actors.Remove(this);
            }
            int count = 0;
            foreach (Actor actor in Scene.Actors)
            {
                if (actor.AttachContext.Shells.Count > 0)
                {
                    count++;
                }
            }
            GpuMemory.init(count);
        }
        /// <summary>
        /// After the shell adds a shape, the newest eye entry (index weight count minus 1) takes
        /// the skeleton's base eye scale and position, and the base is then zeroed, so those values
        /// now live in the new shape's entry.
        /// </summary>
        public void add_shape(LaShell shell)
        {
            shell.add_shape();

            if (shell.EyeParamInclude)
            {
                ShellEyeParam curParam = shell.m_eyeParam[shell.ShapeWeight.m_weight.Count - 1];
                SkeletonAvatar skelAvatar = m_skel as SkeletonAvatar;
                if (skelAvatar != null)
                {
                    curParam.m_eyeScale.Value = skelAvatar.m_eyeParam.m_eyeScale.Value;
                    curParam.m_eyePos.X = skelAvatar.m_eyeParam.m_eyePos.X;
                    curParam.m_eyePos.Y = skelAvatar.m_eyeParam.m_eyePos.Y;
                    curParam.m_eyePos.Z = skelAvatar.m_eyeParam.m_eyePos.Z;

                    skelAvatar.m_eyeParam.m_eyeScale.Value = 0;
                    skelAvatar.m_eyeParam.m_eyePos.Value = Vector3.Zero;
                }
            }
        }

        /// <summary>
        /// Sums the base eye values and every shell's eye entries weighted by the shape weights,
        /// then writes scale and X, Y, Z into EyeTrn slots 19 to 22. For example, base scale 1 with
        /// entries 2 and -1 at weights 0.5 and 1 gives 1 + 1 - 1 = 1.
        /// </summary>
        public void update_eye_param()
        {
            SkeletonAvatar skelAvatar = m_skel as SkeletonAvatar;
            if (skelAvatar != null)
            {
                float eyeScale = skelAvatar.m_eyeParam.m_eyeScale.Value;
                Vector3 eyePos = skelAvatar.m_eyeParam.m_eyePos.Value;
                foreach (LaShell laShell in AttachContext.Shells)
                {
                    ShapeWeight sw = laShell.ShapeWeight;
                    if (laShell.m_eyeParam != null)
                    {
                        int num = sw.m_weight.Count;
                        for (int i = 0; i < num; i++)
                        {
                            float weight = sw.m_weight[i].Value;
                            ShellEyeParam shellParam = laShell.m_eyeParam[i];

                            eyeScale += shellParam.m_eyeScale.Value * weight;
                            eyePos += shellParam.m_eyePos.Value * weight;
                        }
                    }
                }
                skelAvatar.EyeTrn[19].Value = eyeScale;
                skelAvatar.EyeTrn[20].Value = eyePos.X;
                skelAvatar.EyeTrn[21].Value = eyePos.Y;
                skelAvatar.EyeTrn[22].Value = eyePos.Z;
            }
        }
        /// <summary>
        /// Inverse of update_eye_param: computes the same weighted sum and adds the difference
        /// between EyeTrn slots 19 to 22 and that sum to the base values, so the next
        /// update_eye_param reproduces the edited slots. For example, slot 19 at 3 with a sum of 2
        /// and a base of 1 moves the base to 2.
        /// </summary>
        public void modify_eye_param()
        {
            SkeletonAvatar skelAvatar = m_skel as SkeletonAvatar;
            if (skelAvatar != null)
            {
                float calcEyeScale = skelAvatar.m_eyeParam.m_eyeScale.Value;
                Vector3 calcEyePos = skelAvatar.m_eyeParam.m_eyePos.Value;
                foreach (LaShell laShell in AttachContext.Shells)
                {
                    ShapeWeight sw = laShell.ShapeWeight;
                    if (laShell.m_eyeParam != null)
                    {
                        int num = sw.m_weight.Count;
                        for (int i = 0; i < num; i++)
                        {
                            float weight = sw.m_weight[i].Value;
                            ShellEyeParam shellParam = laShell.m_eyeParam[i];

                            calcEyeScale += shellParam.m_eyeScale.Value * weight;
                            calcEyePos += shellParam.m_eyePos.Value * weight;
                        }
                    }
                }

                skelAvatar.m_eyeParam.m_eyeScale.Value += skelAvatar.EyeTrn[19].Value - calcEyeScale;

                skelAvatar.m_eyeParam.m_eyePos.X += skelAvatar.EyeTrn[20].Value - calcEyePos.X;
                skelAvatar.m_eyeParam.m_eyePos.Y += skelAvatar.EyeTrn[21].Value - calcEyePos.Y;
                skelAvatar.m_eyeParam.m_eyePos.Z += skelAvatar.EyeTrn[22].Value - calcEyePos.Z;
            }
        }
        /// <summary>
        /// After the gimmick initialises, a hair auto-shape, if it created one, gets its controls
        /// in this actor's window.
        /// </summary>
        public void init_gimmick()
        {
            m_gimmick.init();
            if (m_gimmick.HairAutoShape != null)
            {
                m_gimmick.HairAutoShape.create_interface(m_actorWindow);
            }
        }
        /// <summary>
        /// Resets the handshake to idle and starts the worker only when m_useThread was enabled in
        /// the constructor. The highest priority matters because the main thread waits for it each
        /// frame.
        /// </summary>
        public void init_thread()
        {
            m_updateData.m_threadEnd = false;
            m_updateData.m_threadPause = true;
            m_updateData.m_updatePatch = false;

            if (m_useThread != null)
            {
                m_updateThread = new Thread(this.update_thread);
                m_updateThread.Priority = ThreadPriority.Highest;
                m_updateThread.Start();
            }
        }
        /// <summary>
        /// Replaces any existing controller with an ActionControlTobira bound to this actor.
        /// </summary>
        public void init_action_control_tobira()
        {
            m_actionControl = new ActionControlTobira();
            m_actionControl.init(this);
        }
        /// <summary>
        /// Signals the worker to return and detaches the actor window from its parent.
        /// </summary>
        public void release()
        {
            m_updateData.m_threadEnd = true;
            m_actorWindow.Parent.node -= m_actorWindow;
        }
        /// <summary>
        /// Ends the worker through its flags and drops the reference without waiting for it; from
        /// then on release_patch_update_wait runs the frame inline.
        /// </summary>
        public void exit_thread()
        {
            m_updateData.m_threadEnd = true;
            m_updateData.m_threadPause = true;
            m_updateData.m_updatePatch = false;
            m_updateThread = null;
        }

        public void init_avater(ContentManager content)
        {
            m_avatarControl = new Editor.AvatarControl(this, content);
        }
        #region コリジョン
        /// <summary>
        /// Builds the collision set against the current skeleton and caches three groups by name
        /// for is_ray_hit and OsiaiGroup. Must run after the skeleton exists.
        /// </summary>
        public void load_collision(ContentManager content, string assetName)
        {
            ColiActorData coliData = 
                content.Load<ColiActorData>(assetName);
            m_coli.create(coliData, m_skel);
            m_coliYarareGroup = m_coli.find_group("yarare");
            m_coliOsiaiGroup = m_coli.find_group("osiai");
            m_coliOsiaiCrouchGroup = m_coli.find_group("osiai_crouch");
        }
        #endregion

        /// <summary>
        /// Toggles the pose editor: an existing one is discarded, otherwise a new one is built on
        /// the skeleton.
        /// </summary>
        public void toggle_pose_control()
        {
            if (m_poseControl != null)
            {
                m_poseControl = null;
                return;
            }
            m_poseControl = new Editor.PoseControl(Skeleton as LaSkeleton);
        }

        public void update_visible(GameTime gameTime)
        {
        }
        #region スレッドに渡す情報
        /// <summary>
        /// Worker loop. It yields with Sleep(0) while paused, returns once the end flag is set,
        /// otherwise runs one update_motion and update_shell pass from the shared data and then
        /// pauses itself, which tells the main thread the pass is done.
        /// </summary>
        public void update_thread()
        {
            while (true)
            {
                while (!m_updateData.m_threadEnd &&
                        m_updateData.m_threadPause)
                {
                    Thread.Sleep(0);
                }
                if (m_updateData.m_threadEnd)
                {
                    return;
                }

                update_motion(m_updateData.m_absStep);
                update_shell(m_constructionMode, m_updateData.m_elapsed);
                m_updateData.m_threadPause = true;
            }
        }
        #endregion
        /// <summary>
        /// Advances the gimmick and the attach-context motion using the camera and elapsed stored
        /// by update_info, so it must follow update_info. The elapsed here is not scaled by
        /// TimeSpeed.
        /// </summary>
        public void update_param(bool absStep)
        {
            if (!Pause || absStep)
            {
                float elapsed = m_updateData.m_elapsed;
                m_gimmick.update(m_updateData.m_camera, elapsed);

                if (m_attachContext != null)
                {
                    m_attachContext.update_motion(elapsed, Skeleton);
                }
            }

        }
        /// <summary>
        /// Advances Frame for the active action, which must not be null. Before an ADVANCE_FRAME
        /// event starts, person and boss controllers close the gap toward the event start at no
        /// more than one frame per call. Other controllers advance at ActionSpeed, and the result
        /// never passes the event start. Once the event has started, or without the event, the
        /// frame advances at 60 per second times ActionSpeed and any hit-stiffness factor.
        /// </summary>
        public void frame_step(float elapsed)
        {
            // イベント
            FrameEvent evt = m_activeAction.get_frame_event(FrameEventType.ADVANCE_FRAME);
            // Stays 1 unless the action has YARARE_MOVE at the previous frame and hit info exists;
            // then Stiff scales the rate, so at 1/60 s elapsed with speed 1 and Stiff 0.5 the
            // frame advances 0.5.
            float yarareSpeed = 1.0f;

            if (m_activeAction.check(ActiveFlags.YARARE_MOVE, PrevFrame) &&
                PrevYarareInfo != null)
            {
                yarareSpeed = PrevYarareInfo.Stiff;
            }

            if (evt != null)
            {
                if (Frame < evt.m_start)
                {
                    ActionControlPerson person = m_actionControl as ActionControlPerson;
                    // 攻撃アクション中に攻撃判定が発生していなければ詰める
                    float maxSpeed = 1.0f;
                    if (person != null)
                    {
                        // 現在のフレームからオフセットヒットフレームまでの距離を取る
                        // フレームレートを60fpsに変換
                        float floorFrame = person.get_ground_frame(50.0f);
                        float speed;
                        if (floorFrame > 0)
                        {
                            // Example: event start 20, Frame 10, ground frame 5, elapsed 1/60
                            // gives 10 / 5 * 1 = 2, capped to maxSpeed, so Frame becomes 11. With
                            // a ground frame of 0 the raw gap of 10 is used and capped the same
                            // way.
                            speed = (evt.m_start - Frame) / floorFrame * elapsed * 60;
                        }
                        else
                        {
                            speed = (evt.m_start - Frame) * elapsed * 60;
                        }
                        if (speed > maxSpeed)
                        {
                            Frame += maxSpeed;
                        }
                        else
                        {
                            Frame += speed;
                        }
                    }
                    else
                    {
                        ActionControlBoss boss = m_actionControl as ActionControlBoss;
                        if (boss != null)
                        {
                            // 現在のフレームからオフセットヒットフレームまでの距離を取る
                            // フレームレートを60fpsに変換
                            float floorFrame = boss.get_ground_frame(50.0f);
                            // A boss whose ground frame is zero or less does not advance at all
                            // before the event start.
                            if (floorFrame > 0)
                            {
                                float speed = (evt.m_start - Frame) / floorFrame * elapsed * 60;
                                if (speed > maxSpeed)
                                {
                                    Frame += maxSpeed;
                                }
                                else
                                {
                                    Frame += speed;
                                }
                            }
                        }
                        else
                        {
                            Frame += elapsed * 60 * m_activeAction.ActionSpeed;
                        }
                    }

                    // Keeps the pre-event advance from jumping past the event's first frame.
                    if (Frame > evt.m_start)
                    {
                        Frame = evt.m_start;
                    }
                }
                else
                {
                    Frame += elapsed * 60 * m_activeAction.ActionSpeed * yarareSpeed;
                }
            }
            else
            {
                Frame += elapsed * 60 * m_activeAction.ActionSpeed * yarareSpeed;
            }
        }
        #region アクションのアップデート
        /// <summary>
        /// Plays the blend slots onto the skeleton and returns the root displacement they produce.
        /// With a next blend pending, the current motion plays and the previous slot is mixed in at
        /// frame 0 by a ratio rising over the last NextBlend frames. After a shift, the previous
        /// slot plays and the current motion fades in over ShiftBlend frames. Otherwise only the
        /// current motion plays.
        /// </summary>
        public Vector3 play_motion(float elapsed)
        {
            Vector3 move = Vector3.Zero;
            bool haraMove = m_haraMove;

            // 前と次のモーションが有効

            if (m_prevMotion.Motion != null)
            {
                if (m_nextBlendFrame > 0f)
                {
                    m_curMotion.Frame = Frame;
                    m_prevMotion.Frame = 0.0f;

                    // Example: TotalFrame 60, NextBlend 10 and Frame 55 give (55 - 50) / 10 = 0.5;
                    // the ratio is capped at 1.
                    float blendPer = Math.Min(1.0f,
                        (Frame - (m_curMotion.TotalFrame - ActiveAction.NextBlend)) / ActiveAction.NextBlend);

                    move += m_curMotion.play(elapsed, Skeleton as LaSkeleton, haraMove);
                    move += m_prevMotion.play_blend(0.0f, Skeleton as LaSkeleton, blendPer, haraMove);
                }
                else
                {
                    // Counts time since the shift in 60-per-second frames; with ShiftBlend 6 the
                    // ratio reaches 0.5 after 3 frames and the fade ends at 6.
                    m_shiftFrame += elapsed * 60;

                    m_curMotion.Frame = Frame;

                    // 切り替え開始直前のフレーム

                    float shiftBlendFrame = m_activeAction.ShiftBlend;
                    float blendPer = 1f;
                    // A ShiftBlend of zero or less keeps the ratio at 1, so the new motion plays
                    // at once without fading.
                    if (shiftBlendFrame > 0)
                    {
                        blendPer = m_shiftFrame / shiftBlendFrame;
                    }

                    if (blendPer < 1f)
                    {
                        move += m_prevMotion.play(0.0f, Skeleton as LaSkeleton, haraMove);
                        move += m_curMotion.play_blend(elapsed, Skeleton as LaSkeleton, blendPer, haraMove);
                    }
                    else
                    {
                        move += m_curMotion.play(elapsed, Skeleton as LaSkeleton, haraMove);
                    }
                }
            }
            else
            if (m_curMotion.Motion != null)
            {
                m_curMotion.Frame = Frame;
                move += m_curMotion.play(elapsed, Skeleton as LaSkeleton, haraMove);
            }

            return move;
        }
        #endregion

        /// <summary>
        /// One full update pass, run on the worker or inline. Editors, damage countdown, talk and
        /// eye parameters update even while paused. Frame advance, actions, motion, movement and
        /// skeleton evaluation run only when not paused or when stepping.
        /// </summary>
        public void update_motion(bool absStep)
        {
            float elapsed = m_updateData.m_elapsed;
            
            elapsed = elapsed * TimeSpeed;

            // 環境エディタの更新
            if (m_envlSetting != null)
            {
                m_envlSetting.update_envl_setting(m_updateData.m_camera);
            }
            // ポーズエディタの更新
            if (m_poseControl != null &&
                m_poseControl.update_pose_control())
            {
                // A pose editor change forces one step, so edits show on the skeleton even while
                // paused.
                absStep = true;
            }

            // フレーム経過
            if (m_damageCount > 0)
            {
                m_damageCount--;
            }
            //経過フレーム
            if (m_talkPlay != null)
            {
                m_talkPlay.update(elapsed);
            }

            // 眼パラメータの更新
            update_eye_param();

            if (!Pause || absStep)
            {
                if (m_activeAction != null)
                {
                    // Captured before frame_step so update_action and the YARARE_MOVE check see
                    // the frame span covered by this step.
                    PrevFrame = Frame;

                    frame_step(elapsed);

                    // アクションの更新
                    if (IsActionControl)
                    {
                        update_action(PrevFrame, Frame, elapsed);
                    }
                    #region ループ更新
                    // Looping actions wrap by whole lengths: TotalFrame 60 and Frame 125 become 65
                    // and then 5.
                    if (ActiveAction.IsLoop)
                    {
                        while (Frame > ActiveAction.TotalFrame)
                        {
                            Frame -= ActiveAction.TotalFrame;
                        }
                    }
                    else
                    {
                        if (Frame > ActiveAction.TotalFrame)
                        {
                            set_next_action();
                        }
                    }
                    #endregion

                    // Runs after wrapping or set_next_action so the motion is sampled at a frame
                    // inside the action.
                    Vector3 move = play_motion(elapsed);

                    #region ChangeBodyMotionMover
                    move *= Skeleton.apply_change_body_motion_move();
                    #endregion
                    
                    #region ColiObjがあれば位置補正を行う
                    if (IsCollide &&
                        m_actionControl != null &&
                        Collision != null &&
                        Collision.m_ray != null)
                    {
                        // Root motion is rotated and scaled into world space by CharScaling
                        // (TransformNormal ignores translation), depth is dropped, and half of it
                        // joins the push accumulator consumed by update_position.
                        Matrix skelMat = m_skel.CharScaling;
                        Vector3.TransformNormal(ref move, ref skelMat, out move);
                        move.Z = 0;
                        OsiaiMove += move * 0.5f;
                        update_position(elapsed);
                    }
                    else
                    #endregion
                    {
                        // Without the collision path the root motion is discarded and only
                        // Velocity moves the actor, including its Z.
                        Position += Velocity * elapsed;
                    }
                }
                else
                if (Motion != null)
                {
                    LaSkeleton skel = Skeleton as LaSkeleton;
                    if (skel != null)
                    {
                        // Frame is not advanced on this path; the motion is sampled over the span
                        // ending at the current Frame.
                        Motion.motion_set_to_skeleton(skel, Frame - elapsed, Frame, true);
                        Skeleton.apply_change_body_motion();
                    }
                }

                if (m_poseControl != null)
                {
                    m_poseControl.update_skeleton();
                }

                if (m_poseOffset != null)
                {
                    m_poseOffset.update_skeleton(Skeleton);
                }

                // Evaluated after the pose editor and offset have written to the skeleton, so
                // their changes take effect in this step.
                m_skel.calc_skeleton(elapsed);

                // The pose snapshot is created lazily here, so shift and shift_no_blend only use a
                // snapshot after the first non-paused update.
                if (m_prevMotionPose == null)
                {
                    m_prevMotionPose = new PoseMotion();
                    m_prevMotionPose.init_node_info();
                }

                update_actor_ground_collision();
            }
        }
        #region リプレイ
        /// <summary>
        /// Index into the replay stream, reset to 0 whenever a new stream is assigned and advanced
        /// once per update_input.
        /// </summary>
        int m_replayIndex;
        float[] m_replayInput;
        public float[] ReplayInput
        {
            set
            {
                m_replayIndex = 0;
                m_replayInput = value;
            }
        }
        /// <summary>
        /// Without replay data it reports the end at once. Otherwise the end comes once index + 240
        /// reaches a quarter of the array length (integer division): with 1000 floats that is 250,
        /// so the end is reported once the index reaches 10.
        /// </summary>
        public bool IsReplayEnd()
        {
            if (m_replayInput == null)
            {
                return true;
            }
            return m_replayIndex + 240 >= m_replayInput.Length / 4;
        }
        #endregion
        #region 入力
        /// <summary>
        /// Needs an action controller. start_input always runs; when input is enabled the source is
        /// chosen in order: replay data first, then the AI, then the controller's own input_etc.
        /// </summary>
        public void update_input(float elapsed)
        {
            m_actionControl.start_input();

            if (IsInputEnable)
            {
                if (m_replayInput != null)
                {
                    m_actionControl.replay_input(m_replayInput, m_replayIndex);
                    m_replayIndex++;
                }
                else
                if (m_charAI != null)
                {
                    m_charAI.control(elapsed);
                }
                else
                {
                    m_actionControl.input_etc();
                }
            }
        }
        #endregion
        #region 行動
        /// <summary>
        /// Does nothing without an action controller; input is gathered before the controller
        /// updates, so the action logic sees this step's input.
        /// </summary>
        public void update_action(float prevFrame, float curFrame, float elapsed)
        {
            if (m_actionControl != null)
            {
                // 入力
                update_input(elapsed);

                m_actionControl.update_action(prevFrame, curFrame, elapsed);
            }
        }
        #endregion
        #region 位置
        /// <summary>
        /// Reused outputs of the StageMap queries; the values written by the latest query are what
        /// hit_plane receives.
        /// </summary>
        Plane m_hitPlane;
        ColiRaySphere m_coliRay = new ColiRaySphere();
        /// <summary>
        /// Moves the actor with stage collision. It picks the ray set, runs actor-ground collision
        /// on the combined move, then moves along X and along Y in separate passes, each querying
        /// the stage and reporting hits to the controller. Vertical velocity is applied last
        /// without collision, and the push accumulator is cleared. Needs ActiveAction, Collision
        /// and the controller to be set, as update_motion guarantees.
        /// </summary>
        public void update_position(float elapsed)
        {
            if (ColiType == CollisionType.None)
            {
                return;
            }
            bool isActorHit = false;

            if (elapsed > 0)
            {
                // A zero-time step keeps the previous ground state instead of clearing it.
                m_isGround = false;
            }

            #region ぶっ飛ばしレイキャストを行うかどうか

            // A DEAD action with a dedicated ray uses that ray, and a crouching action at the
            // current frame uses the crouch ray when loaded; all other cases use the normal ray.
            if (ActiveAction.check_flag(ActionFlag.DEAD) &&
                Collision.m_rayYarare != null)
            {
                Collision.m_ray = Collision.m_rayYarare;
            }
            else 
            if (ActiveAction.check(ActiveFlags.CROUCH, Frame) &&
                Collision.m_rayCrouch != null)
            {
                Collision.m_ray = Collision.m_rayCrouch;
            }
            else
            {
                Collision.m_ray = Collision.m_rayNormal;
            }

            #endregion

            // 同士の当たり判定で移動した値
            Vector3 osiaiMove2 = Vector3.Zero;
            Vector3 velocity = Vector3.Zero;
            Vector3 osiaiMove = m_osiaiMove;
            // Velocity counts only when the action is not root-motion driven; root-motion actions
            // rely on the push accumulator alone.
            if (!ActiveAction.check(ActiveFlags.ROOT_MOTION, Frame))
            {
                velocity = Vector3.Zero;
                velocity.X = m_velocity.X;
                velocity.Y = m_velocity.Y;

                ActionControlPerson person = m_actionControl as ActionControlPerson;
                if (person != null)
                {
                    // For person controllers upward Y speed is capped at 28 and downward speed at
                    // 100 in magnitude: 40 becomes 28, -150 becomes -100.
                    float maxSpeed = 0;
                    if (velocity.Y > 0)
                    {
                        maxSpeed = 28;
                    }
                    else
                    {
                        maxSpeed = 100;
                    }
                    float speed = Math.Abs(velocity.Y);
                    if (speed > maxSpeed)
                    {
                        velocity.Y = Math.Sign(velocity.Y) * maxSpeed;
                    }
                }
                velocity *= elapsed;
            }

            #region 地面にいたらプッシュ

            if (IsGround)
            {
                velocity += GroundVelocity * elapsed;
            }

            #endregion
            // Push, velocity and ground push combine into one move for the actor-ground check;
            // depth is removed so that check stays in the X-Y plane.
            osiaiMove += velocity;
            osiaiMove.Z = 0;

            // When the actor-ground step reports contact, its adjusted move replaces velocity and
            // push in the per-axis passes below, and only the ground push is added to it.
            if (update_position_actor_ground(elapsed, ref m_isGround, ref osiaiMove))
            {
                isActorHit = true;
                osiaiMove2 = osiaiMove;
            }
 
            #region ぶっ飛ばしレイキャストを行うかどうか
            // Re-chosen for the stage passes without the crouch case, so a crouch ray chosen above
            // is used only for the actor-ground step.
            if (ActiveAction.check_flag(ActionFlag.DEAD) &&
                Collision.m_rayYarare != null)
            {
                Collision.m_ray = Collision.m_rayYarare;
            }
            else
            {
                Collision.m_ray = Collision.m_rayNormal;
            }
            #endregion
            //--------------------------------------------
            switch (ColiType)
            {
                case CollisionType.MonsterType:
                    // Pass 0 handles X and pass 1 handles Y, so a wall hit on one axis does not
                    // cancel movement on the other.
                    for (int j = 0; j < 2; j++)
                    {
                        Vector3 velocityLocal = Vector3.Zero;
                        Vector3 osiaiMoveLocal = Vector3.Zero;

                        // 移動は水平もしくは垂直
                        if (!isActorHit)
                        {
                            // 定義上の移動
                            // 根っこの移動をしなければ適応させる
                            if (!ActiveAction.check(ActiveFlags.ROOT_MOTION, Frame))
                            {
                                if (j == 0)
                                {
                                    velocityLocal.X = m_velocity.X;
                                }
                                else
                                {
                                    velocityLocal.Y = m_velocity.Y;
                                    ActionControlPerson person = m_actionControl as ActionControlPerson;
                                    if (person != null)
                                    {
                                        float maxSpeed = 0;
                                        if (velocityLocal.Y > 0)
                                        {
                                            maxSpeed = 28;
                                        }
                                        else
                                        {
                                            maxSpeed = 100;
                                        }
                                        float speed = Math.Abs(velocityLocal.Y);
                                        if (speed > maxSpeed)
                                        {
                                            velocityLocal.Y = Math.Sign(velocityLocal.Y) * maxSpeed;
                                        }
                                    }
                                }
                            }

                            // 衝突判定による動き
                            if (j == 0)
                            {
                                // The actor-ground adjustment is zero here because isActorHit is
                                // false, so this is the gathered push for this axis.
                                osiaiMoveLocal.X = m_osiaiMove.X + osiaiMove2.X;
                            }
                            else
                            {
                                osiaiMoveLocal.Y = m_osiaiMove.Y + osiaiMove2.Y;
                            }

                            // 移動分
                            osiaiMoveLocal += velocityLocal * elapsed;
                        }
                        else
                        {
                            if (j == 0)
                            {
                                osiaiMoveLocal.X += osiaiMove2.X;
                            }
                            else
                            {
                                osiaiMoveLocal.Y += osiaiMove2.Y;
                            }
                        }

                        #region 地面にいたらプッシュ

                        if (IsGround)
                        {
                            if (j == 0)
                            {
                                osiaiMoveLocal.X += GroundVelocity.X * elapsed;
                            }
                            else
                            {
                                osiaiMoveLocal.Y += GroundVelocity.Y * elapsed;
                            }
                        }
               
                        #endregion

                        // Rays are rebuilt from the pass's start to its end position so the stage
                        // query covers the whole movement.
                        Vector3 prevPos = Position;

                        Position += osiaiMoveLocal;

                        // レイキャストの更新
                        Collision.update_ray_collision(prevPos, Position, Matrix);

                        float wallLen = 0;

                        bool hit = false;
                        Vector3 wallNormal = Vector3.Zero;
                        Vector3 rayHitPos = Vector3.Zero;
                        if (j == 0)
                        {
                            switch (ColiType)
                            {
                                case CollisionType.HumanType:
                                    {
                                        hit = m_scene.StageMap.collision_check_h_side_sphere(Position,
                                        Collision.m_ray, ref m_hitPlane, ref wallNormal,
                                        ref rayHitPos, ref m_coliRay, wallLen, m_curPosZ, HitBlockFlag);
                                    }
                                    break;
                                case ActionGame.Actor.CollisionType.MonsterType:
                                    {
                                        // Monster-type queries test only the ray set; the vertical
                                        // pass adds EHV.VERTICAL.
                                        hit = m_scene.StageMap.collision_check(Collision.m_ray, ref m_hitPlane,
                                        ref wallNormal, ref m_coliRay, m_curPosZ, HitBlockFlag);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (ColiType)
                            {
                                case CollisionType.HumanType:
                                    {
                                        hit = m_scene.StageMap.collision_check_v_side_sphere(Position,
                                        Collision.m_ray, ref m_hitPlane, ref wallNormal,
                                        ref rayHitPos, ref m_coliRay, wallLen, m_curPosZ, HitBlockFlag);
                                    }
                                    break;
                                case ActionGame.Actor.CollisionType.MonsterType:
                                    {
                                        hit = m_scene.StageMap.collision_check(Collision.m_ray, ref m_hitPlane,
                                        ref wallNormal, ref m_coliRay, m_curPosZ, HitBlockFlag, EHV.VERTICAL);
                                    }
                                    break;
                            }
                        }

                        #region 接触した場合の動き

                        // The controller resolves the contact from the plane, wall normal, ray and
                        // hit point; any position correction is done by hit_plane.
                        if (hit)
                        {
                            // 床の法線、算出座標、判定光線、時間、空中フレーム、補正量
                            m_actionControl.hit_plane(m_hitPlane, wallNormal,
                                m_coliRay, elapsed, Vector3.Zero, rayHitPos);
                        }
                        #endregion
                    }
                    break;
                case CollisionType.HumanType:
                    // Same two-pass X then Y scheme as the monster case, differing only in the
                    // stage query it uses.
                    for (int j = 0; j < 2; j++)
                    {
                        Vector3 velocityLocal = Vector3.Zero;
                        Vector3 osiaiMoveLocal = Vector3.Zero;

                        // 移動は水平もしくは垂直
                        if (!isActorHit)
                        {
                            // 定義上の移動
                            // 根っこの移動をしなければ適応させる
                            if (!ActiveAction.check(ActiveFlags.ROOT_MOTION, Frame))
                            {
                                if (j == 0)
                                {
                                    velocityLocal.X = m_velocity.X;
                                }
                                else
                                {
                                    velocityLocal.Y = m_velocity.Y;
                                    ActionControlPerson person = m_actionControl as ActionControlPerson;
                                    if (person != null)
                                    {
                                        float maxSpeed = 0;
                                        if (velocityLocal.Y > 0)
                                        {
                                            maxSpeed = 28;
                                        }
                                        else
                                        {
                                            maxSpeed = 100;
                                        }
                                        float speed = Math.Abs(velocityLocal.Y);
                                        if (speed > maxSpeed)
                                        {
                                            velocityLocal.Y = Math.Sign(velocityLocal.Y) * maxSpeed;
                                        }
                                    }
                                }
                            }

                            // 衝突判定による動き
                            if (j == 0)
                            {
                                osiaiMoveLocal.X = m_osiaiMove.X + osiaiMove2.X;
                            }
                            else
                            {
                                osiaiMoveLocal.Y = m_osiaiMove.Y + osiaiMove2.Y;
                            }

                            // 移動分
                            osiaiMoveLocal += velocityLocal * elapsed;
                        }
                        else
                        {
                            if (j == 0)
                            {
                                osiaiMoveLocal.X += osiaiMove2.X;
                            }
                            else
                            {
                                osiaiMoveLocal.Y += osiaiMove2.Y;
                            }
                        }

                        #region 地面にいたらプッシュ

                        if (IsGround)
                        {
                            if (j == 0)
                            {
                                osiaiMoveLocal.X += GroundVelocity.X * elapsed;
                            }
                            else
                            {
                                osiaiMoveLocal.Y += GroundVelocity.Y * elapsed;
                            }
                        }

                        #endregion

                        Vector3 prevPos = Position;

                        Position += osiaiMoveLocal;

                        // レイキャストの更新
                        Collision.update_ray_collision(prevPos, Position, Matrix);

                        bool hit = false;
                        Vector3 wallNormal = Vector3.Zero;
                        Vector3 rayHitPos = Vector3.Zero;
                        // Starts at float.MaxValue, so any hole distance the query reports is
                        // smaller.
                        float holeLen = float.MaxValue;
                        if (j == 0)
                        {
                            // Human-type queries use a sphere at the new Position plus the ray,
                            // with the axis passed as EHV.
                            hit = m_scene.StageMap.collision_check_side_sphere(Position,
                                Collision.m_ray, ref holeLen, ref m_hitPlane, ref wallNormal, ref rayHitPos, ref m_coliRay,
                                m_curPosZ, HitBlockFlag, EHV.HORIZONTAL, true);
                        }
                        else
                        {
                            hit = m_scene.StageMap.collision_check_side_sphere(Position,
                                Collision.m_ray, ref holeLen, ref m_hitPlane, ref wallNormal, ref rayHitPos, ref m_coliRay,
                                m_curPosZ, HitBlockFlag, EHV.VERTICAL, true);
                        }

                        #region 接触した場合の動き

                        if (hit)
                        {
                            // 床の法線、算出座標、判定光線、時間、空中フレーム、補正量
                            m_actionControl.hit_plane(m_hitPlane, wallNormal,
                                m_coliRay, elapsed, Vector3.Zero, rayHitPos);
                        }
                        #endregion
                    }
                    break;
            }
            //--------------------------------------------
            #region ぶっ飛ばし垂直レイキャストを行うかどうか
            Vector3 velocityPure = Vector3.Zero;
            // Z velocity is applied after both passes with no stage collision check.
            velocityPure.Z = m_velocity.Z;
            Position += velocityPure * elapsed;
            #endregion

            #region 押し合い移動リセット
            // Cleared so push contributions from this frame do not carry into the next one.
            m_osiaiMove = Vector3.Zero;
            #endregion
        }
        #endregion
        //--------------------------------------------------------------
        #region 当たり判定
        public void update_shell(ConstructionHistory constructionMode, float elapsed)
        {
            #region 表示しない場合は当たり判定の更新を行わない

            // When shells are hidden nothing below runs, including the patch wait, so the worker
            // finishes its pass without waiting for release_patch_update_wait.
            if (!ShellActive)
            {
                return;
            }

            #endregion

            // Shells follow the patch of the first attachment, or no patch when nothing is
            // attached; connections update before the patch step.
            if (m_attachContext != null)
            {
                // 当たり判定
                if (m_attachContext.m_aAttach.Count > 0)
                {
                    m_attachContext.update_shell(
                        m_attachContext.m_aAttach[0].m_pPatch,
                        m_skel, elapsed, constructionMode);
                }
                else
                {
                    m_attachContext.update_shell(null, m_skel, elapsed, constructionMode);
                }
                m_attachContext.update_connect();
                // update_shell blocks here until release_patch_update_wait sets m_updatePatch, so
                // the patch step runs only after the main thread allows it. On the no-thread path
                // the flag is set before update_shell is called, so this loop exits at once; an
                // exit_thread also ends the wait.
                while (!m_updateData.m_updatePatch && !m_updateData.m_threadEnd)
                {
                    Thread.Sleep(0);
                }
                m_attachContext.update_patch();
            }
            
            #region 
            // When the lattice runs on the CPU, each model with at least one lattice mesh is
            // deformed once by the first lattice (break stops after the first such mesh), then
            // meshes are re-merged into the skeleton. Requires at least one lattice in that case.
            if (Lattice.m_useCpu &&
                m_attachContext != null)
            {
                foreach (AtModel atModel in m_attachContext.m_aModel)
                {
                    foreach (MD_MeshExt meshExt in atModel.Model.Meshes)
                    {
                        if (meshExt.m_lMesh != null)
                        {
                            m_attachContext.Lattices[0].deform(atModel.Model);
                            break;
                        }
                    }
                }
                m_attachContext.merge_mesh(m_skel);
            }
            #endregion
        }

        /// <summary>
        /// Must run before start_patch_thread or release_patch_update_wait each frame; the worker
        /// and update_param read these values instead of taking arguments.
        /// </summary>
        public void update_info(Camera cam, float elapsed, bool absStep)
        {
            m_updateData.m_actor = this;
            m_updateData.m_camera = cam;
            m_updateData.m_elapsed = elapsed;
            m_updateData.m_absStep = absStep;
        }
        #region MatrixPaletteなどのマトリックスを計算
        /// <summary>
        /// Copies skeleton matrices for rendering and freezes Visibility into RenderVisibility. The
        /// box ignores the pose: Position (0,5,0) with size 10 gives Min (-10,-5,-10) and Max
        /// (10,15,10).
        /// </summary>
        public void update_for_render_matrix()
        {
            Skeleton.copy_for_render();
            RenderVisibility = Visibility;

            #region 境界ボックスの計算

            // キャラの位置
            Vector3 boundingCenter = Position;
            // 動かないバウンディングボックス

            float boundingLength = m_bboxSize;
            m_bbox.Min = boundingCenter;
            m_bbox.Min.X -= boundingLength;
            m_bbox.Min.Y -= boundingLength;
            m_bbox.Min.Z -= boundingLength;

            m_bbox.Max = boundingCenter;
            m_bbox.Max.X += boundingLength;
            m_bbox.Max.Y += boundingLength;
            m_bbox.Max.Z += boundingLength;

            #endregion
        }
        #endregion
        /// <summary>
        /// Clears the patch flag first so update_shell will wait this frame, then wakes the worker
        /// if one is running. Without a worker nothing runs until release_patch_update_wait.
        /// </summary>
        public void start_patch_thread()
        {
            m_updateData.m_updatePatch = false;
            if (m_useThread != null &&
                m_updateThread != null)
            {
                m_updateData.m_threadPause = false;
            }
        }
        /// <summary>
        /// Acts only on the first call after start_patch_thread. It lets the worker's update_shell
        /// continue into update_patch; without a worker it runs the whole pass here, and because
        /// the flag is already set, update_shell does not wait on itself.
        /// </summary>
        public void release_patch_update_wait()
        {
            if (!m_updateData.m_updatePatch)
            {
                m_updateData.m_updatePatch = true;
                if (m_updateThread == null)
                {
                    update_motion(m_updateData.m_absStep);
                    update_shell(m_constructionMode, m_updateData.m_elapsed);
                }
            }
        }
        /// <summary>
        /// True while the worker is idle, either because it finished its pass or was never woken;
        /// without a worker it stays true.
        /// </summary>
        public bool is_terminate_update()
        {
            return m_updateData.m_threadPause;
        }
        #endregion

        #region 描画

        /// <summary>
        /// モデルの描画
        /// </summary>
        protected void draw_model(
            Model model,
            Matrix matObj,
            ref Matrix matView,
            ref Matrix matProj)
        {
            //モデルのメッシュの描画
            foreach (ModelMesh mesh in model.Meshes)
            {
                //メッシュ内のすべてのパーツを描画
                foreach (Effect effect in mesh.Effects)
                {
                    // Every effect on the model must be a BasicEffect, otherwise this cast throws
                    // InvalidCastException.
                    BasicEffect be = (BasicEffect)effect;
                    be.EnableDefaultLighting();
                    be.World = matObj;
                    be.View = matView;
                    be.Projection = matProj;
                }

                //メッシュの描画
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws an axis gizmo. matObj is first adjusted by calc_2d_const_scale, then parts whose
        /// diffuse colour matches an enabled axis are temporarily drawn yellow.
        /// </summary>
        protected void draw_axis(
            Model model,
            Matrix matObj,
            ref Matrix matView,
            ref Matrix matProj,
            bool x,
            bool y,
            bool z)
        {
            MatrixUtil.calc_2d_const_scale(ref matObj, ref matView, ref matProj);
            //モデルのメッシュの描画
            foreach (ModelMesh mesh in model.Meshes)
            {
                Vector3 be_temp_diffuse = Vector3.Zero;
                Vector3 be_temp_ambient = Vector3.Zero;
                Vector3 be_temp_emissive = Vector3.Zero;
                //メッシュ内のすべてのパーツを描画
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect be = (BasicEffect)effect;
                    be.EnableDefaultLighting();
                    be.World = matObj;
                    be.View = matView;
                    be.Projection = matProj;

                    be_temp_diffuse = be.DiffuseColor;
                    be_temp_ambient = be.AmbientLightColor;
                    be_temp_emissive = be.EmissiveColor;

                    // A part counts as an axis part when its diffuse channel for that axis is
                    // above 0.5 and the axis is enabled: diffuse (0.8,0,0) with x true is drawn
                    // yellow.
                    if (((be_temp_diffuse.X>0.5f&&x!=false)||
                        (be_temp_diffuse.Y > 0.5f && y != false) || 
                        (be_temp_diffuse.Z > 0.5f && z != false)))
                    {
                        be.DiffuseColor = new Vector3(1.0f,1.0f,0.0f);
                        be.AmbientLightColor = new Vector3(1.0f, 1.0f, 0.0f);
                        be.EmissiveColor = new Vector3(1.0f, 1.0f, 0.0f);
                    }
                }

                //メッシュの描画
                mesh.Draw();
                //色を戻す
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect be = (BasicEffect)effect;
                    be.DiffuseColor = be_temp_diffuse;
                    be.AmbientLightColor = be_temp_ambient;
                    be.EmissiveColor = be_temp_emissive;
                }
            }
        }

        /// <summary>
        /// Draws editor overlays: axis gizmos, the environment editor's selected node and the
        /// selected collision node are drawn with depth testing off, then the pose editor and
        /// environment settings are drawn after depth is restored.
        /// </summary>
        public void draw(SpriteBatch spriteBatch, Camera cam, Model modelAxis, SpriteFont font,
            bool drawAxis, 
            bool axisX,
            bool axisY,
            bool axisZ)
        {
            GraphicsDevice graphicsDevice =
                LaGraphic.graphics_device;

            // Overlays ignore depth so gizmos stay visible through the character mesh.
            graphicsDevice.DepthStencilState = DepthStencilState.None;
            
	        //軸の描画
            if (drawAxis)
            {
               
                #region コントロールメッシュの軸表示
                if (m_attachContext != null)
                {
                    // The gizmo goes on the selected model when there is one, otherwise on the
                    // environment editor's tag centre, otherwise at the character's scaling
                    // transform.
                    Matrix wm = new Matrix();
                    if (AttachContext.SelectModel != null)
                    {
                        //後でワールドをかける
                        wm = AttachContext.SelectModel.m_matGlobal * Skeleton.CharScaling;
                    }
                    else if (m_envlSetting != null)
                    {
                        //後でワールドをかける
                        wm = Matrix.CreateTranslation(
                            m_attachContext.select_tag_center) * Skeleton.CharScaling;
                    }
                    else
                    {
                        wm = Skeleton.CharScaling;
                    }

                    draw_axis(
                        modelAxis, 
                        wm, 
                        ref cam.m_view,
                        ref cam.m_proj,
                        axisX,
                        axisY,
                        axisZ);
                }
                #endregion

                #region ControlPointエディタの軸表示
                // Every selected curve-effector node gets its own gizmo at its effector position.
                foreach (LaShell laShell in AttachContext.Shells)
                {
                    if (laShell.CurveEffector != null)
                    {
                        foreach (CE_Node node in laShell.CurveEffector.Effectors)
                        {
                            if (node.Select)
                            {
                                
                                draw_axis(
                                    modelAxis,
                                    Matrix.CreateTranslation(node.EffectorPos) * Skeleton.CharScaling, 
                                    ref cam.m_view,
                                    ref cam.m_proj,
                                    axisX, axisY, axisZ);
                            }
                        }
                        
                    }
                }
                #endregion
   
            }

            #region 環境エディタの三角メッシュ
            // The environment editor's selected skeleton node is drawn with the plain model
            // routine at its render matrix.
            if (m_envlSetting != null &&
                m_envlSetting.get_select_node() != null)
            {
                SkeletonNode snode =
                    m_envlSetting.get_select_node();

                draw_model(
                        modelAxis,
                        snode.m_matForRender,
                        ref cam.m_view,
                        ref  cam.m_proj);
            }
            #endregion
            // 当たりコリジョンの軸表示
            if (AttachContext.SelectNode != null)
            {
                draw_axis(
                    modelAxis, 
                    AttachContext.SelectNode.m_matForRender,
                    ref cam.m_view, 
                    ref cam.m_proj,
                    axisX, axisY, axisZ);
            }
            
            // 上記を元に戻す
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            #region ポーズコントロール
            if (m_poseControl != null)
            {
                m_poseControl.draw_pose_control(
                    LaGraphic.graphics_device_manager,
                    spriteBatch, ref cam);
            }
            #endregion

            #region 環境設定
            if (m_envlSetting != null)
            {
                m_envlSetting.draw_envl_setting(spriteBatch, font);
            }
            #endregion

        }
        #endregion

        #region カーソル
        /// <summary>
        /// Tests the ray against each sphere of the yarare group, placed by the actor's current
        /// Matrix, in index order. It returns the first sphere hit rather than the nearest one;
        /// non-sphere entries are skipped. Example: origin (0,0,-10), direction (0,0,1) and t = 7
        /// give a hit at (0,0,-3).
        /// </summary>
        public bool is_ray_hit(ref Ray ray, out Vector3 hitPos)
        {
            Matrix mat = Matrix;
            // Zero when nothing is hit, since out parameters must be assigned on every path.
            hitPos = Vector3.Zero;
                // ぶっ飛ばしコリジョン
                if (m_coliYarareGroup != null)
                {
                    int num = m_coliYarareGroup.m_index.Length;
                    for (int i = 0; i < num; i++)
                    {
                        ColiSphere sphere = m_coli.m_coli[m_coliYarareGroup.m_index[i]] as ColiSphere;
                        if (sphere != null)
                        {
                            float? t = ray.Intersects(sphere.get_bounding_sphere(ref mat));
                            if (t.HasValue)
                            {
                                hitPos = ray.Position + ray.Direction * t.Value;
                                return true;
                            }
                        }
                    }
                }
            return false;
        }
        #endregion
    }
}
