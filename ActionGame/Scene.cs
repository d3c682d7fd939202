/*
 * Holds the live state of one play scene and advances it each frame: the actor lists, a fixed set
 * of cameras, pooled missile blocks and coins, score, lives and coin counters, and a fixed set of
 * scene events. update_scene runs the effects, the fall check, each actor's action and collision
 * update, attack and push tests between actor groups, missiles, coins and then the scene events.
 * UpdateCamera drives only the active camera, then fits the shadow box and the sound listener to
 * it. Collision tests read GroupActors, so make_attack_sort_actors and then reflesh_group_actors
 * must run after actors change. ScoreDisp, DeadEffect and TrackEffect are never created here, so
 * callers must assign them before init, reset_scene or update_scene.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LaSys;
using static ActionGame.GameSound;
using LaSys.Device;

namespace ActionGame
{
	//シーンクラス
	public class Scene
	{
		/// <summary>
		/// Size of the block pool. When all 16 entries exist at once, add_missile does nothing and
		/// gives no signal.
		/// </summary>
		const int MAX_MISSILES = 16;
		/// <summary>
		/// Size of the coin pool. As with blocks, add_coin drops the request when all 32 entries
		/// exist.
		/// </summary>
		const int MAX_COINS = 32;

        //StageMode
        private StageMode m_stageMode = StageMode.normal;
        public StageMode StageMode
        {
            set { m_stageMode = value; }
            get { return m_stageMode; }
        }

        //IsDemoPlay
        private bool m_isDemo;
        public bool IsDemoPlay
        {
            set { m_isDemo = value; }
            get { return m_isDemo; }
        }

        //IsEditMode
        private bool m_isEditMode;
        public bool IsEditMode
        {
            set { m_isEditMode = value; }
            get { return m_isEditMode; }
        }

		//シーン移動設定時の丸影
		private SphereShadow m_sphereShadow;
		/// <summary>
		/// Null until init runs, because init is the only place that creates the shadow.
		/// </summary>
		public SphereShadow SphareShadow { get { return m_sphereShadow; } }

		//アクター
		private List<Actor> m_storedActors = new List<Actor>();
        /// <summary>
        /// The setter replaces the whole list. remove_actor and remove_all_actors then work on the
        /// replacement.
        /// </summary>
        public List<Actor> StoredActors
		{
			get { return m_storedActors; }
			set { m_storedActors = value; }
		}
		/// <summary>
		/// Linear search by name that returns the first match. It returns null when no stored actor
		/// has that name.
		/// </summary>
		public Actor get_stored_actor( string name )
		{
			foreach( Actor actor in m_storedActors ){
				if( actor.Name == name ) return actor;
			}
			return null;
		}

		private List<Actor> m_actors = new List<Actor>();
        public List<Actor> Actors
        {
            get { return m_actors; }
        }
        /// <summary>
        /// Returns the first actor in m_actors with this name, so a duplicate name hides every
        /// later actor. It returns null when nothing matches.
        /// </summary>
        public Actor find_actor(string name)
        {
			foreach( Actor actor in m_actors ){
				if( actor.Name == name ) return actor;
			}
			return null;
        }

		private List<Actor> m_attackSortActors = new List<Actor>();
        public List<Actor> AttackSortActors
        {
            get { return m_attackSortActors; }
        }
		/// <summary>
		/// Rebuilds the attack order so that actor0 comes first, then boss0, then every other actor
		/// in Actors order, each instance only once. For example, Actors [enemyA, actor0, enemyB]
		/// gives [actor0, enemyA, enemyB]. The inner loop is the duplicate check, so the cost grows
		/// with the square of the actor count.
		/// </summary>
		public void make_attack_sort_actors()
		{
			m_attackSortActors.Clear();
			// find_actor is called twice here, and each call returns the first actor with that
			// name.
			if (find_actor("actor0") != null) m_attackSortActors.Add(find_actor("actor0"));
			if (find_actor("boss0") != null) m_attackSortActors.Add(find_actor("boss0"));
			foreach (Actor actor in Actors)
			{
				bool flag = false;
				foreach (Actor sort in m_attackSortActors)
				{
					if (actor == sort)
					{
						flag = true;
						break;
					}
				}
				if (flag == false) m_attackSortActors.Add(actor);
			}
		}

		/// <summary>
		/// One list per EGroup. Every slot stays null until reflesh_group_actors runs, and
		/// update_collide_actor and update_osiai_actor index into these lists directly.
		/// </summary>
		private List<Actor>[] m_groupActors = new List<Actor>[(int)Actor.EGroup.Count];
        public List<Actor>[] GroupActors
        {
            get { return m_groupActors; }
        }
        /// <summary>
        /// Allocates new lists and fills them from m_attackSortActors, not from m_actors. An actor
        /// missing from the sort list therefore joins no group. Within each group, actors keep the
        /// sort order, so actor0 and boss0 are tested first.
        /// </summary>
        public void reflesh_group_actors()
        {
            for (int i = 0; i < m_groupActors.Length; i++) m_groupActors[i] = new List<Actor>();
            foreach (Actor actor in m_attackSortActors) {
                m_groupActors[(int)actor.Group].Add(actor);
            }
        }

        //アクティブキャラクタ
        private Actor m_activeActor;
        public Actor ActiveActor
        {
            set { m_activeActor = value; }
            get { return m_activeActor; }
        }

        //プレイヤーキャラクタ
        private Actor m_playerActor;
        public Actor PlayerActor
        {
            set { m_playerActor = value; }
            get { return m_playerActor; }
        }

        /// <summary>
        /// Adds an avatar girl (folder char/girl) to the scene, ready for AvatarControl.load.
        /// </summary>
        public Actor add_actor(int vramShellID, string name)
        {
            // The new actor goes into m_actors only. It is not added to the sort or group lists,
            // so it takes part in attack and push tests only after make_attack_sort_actors and
            // reflesh_group_actors run.
            Actor actor = new Actor(name, this, vramShellID, -1, "char/girl", "");
            actor.Skeleton = SkeletonAvatar.create_skeleton();
            actor.init_avater(Content);
            actor.AvatarControl.init_avatar_interface(Content);
            m_actors.Add(actor);
            return actor;
        }

        /// <summary>
        /// Adds an actor built from the models folder/part, hung on a bare skeleton.
        /// </summary>
        public Actor add_actor(int vramShellID, string name, string folder, string[] parts, bool isAsync)
        {
            // The skeleton is assigned before any model is attached, because every attach call
            // receives actor.Skeleton.
            Actor actor = new Actor(name, this, vramShellID, -1, folder, "");
            actor.Skeleton = Skeleton.create_skeleton_proto_only();
            // Each part is loaded from folder + "/" + part, so folder "char/enemy" with part
            // "body" loads "char/enemy/body". An empty parts array leaves an actor with only the
            // bare skeleton. isAsync chooses add_model_async over add_model for every part.
            foreach (string part in parts)
            {
                if (isAsync)
                {
                    actor.AttachContext.add_model_async(Content, actor.Skeleton, folder + "/" + part, "PROTO");
                }
                else
                {
                    actor.AttachContext.add_model(Content, actor.Skeleton, folder + "/" + part, "PROTO");
                }
            }
            m_actors.Add(actor);
            return actor;
        }

        //アクター削除
        public void remove_actor(Actor actor)
        {
            // The actor's window is unhooked from the window root before release, so the root no
            // longer holds it.
            if (actor.ActorWindow != null)
            {
                WindowSys.Root.node -= actor.ActorWindow;
            }

            // The actor is removed from the main, stored and sort lists, but GroupActors keeps it
            // until reflesh_group_actors runs again. ActiveActor, PlayerActor and VSModeActors are
            // left unchanged.
            actor.release();
            m_actors.Remove(actor);
            m_storedActors.Remove(actor);
            m_attackSortActors.Remove(actor);
        }
        /// <summary>
        /// Releases only actors found in m_actors, then empties the three lists. Stored actors that
        /// are not also in m_actors are dropped without release, and GroupActors is left as it was.
        /// </summary>
        public void remove_all_actors()
        {
            foreach (Actor actor in m_actors) {
                actor.release();
            }
            m_actors.Clear();
            m_storedActors.Clear();
            m_attackSortActors.Clear();
        }

        //モーションリスト
        private LBXMotionList m_motionList;
        public LBXMotionList MotionList
        {
			set { m_motionList = value; }
			get { return m_motionList; }
        }

		//キューブマップ
		private CubeMap m_cubeMap = new CubeMap();
		public CubeMap CubeMap
		{
			set { m_cubeMap = value; }
			get { return m_cubeMap; }
		}

        //自動パウズ
        private bool m_pause = false;
        public bool Pause
        {
            set { m_pause = value; }
            get { return m_pause; }
        }

        //出現率
        private float m_ratioHeart = 0.3f;
        private float m_ratioOneUp = 0.1f;
        public float RatioHeart
        {
            set { m_ratioHeart = value; }
            get { return m_ratioHeart; }
        }
        public float RatioOneUp
        {
            set { m_ratioOneUp = value; }
            get { return m_ratioOneUp; }
        }
        /// <summary>
        /// Restores the same defaults the fields start with: 0.3 for hearts and 0.1 for one-ups.
        /// </summary>
        public void reset_item_ratio()
        {
            m_ratioHeart = 0.3f;
            m_ratioOneUp = 0.1f;
        }

        //敵数
        private int m_enemyCount = 0;
        public int EnemyCount
        {
            set { m_enemyCount = value; }
            get { return m_enemyCount; }
        }
        public void reset_enemy_count()
        {
            m_enemyCount = 0;
        }

        //スコアエフェクト
		private ScoreDisplay m_scoreDisplay;
		public ScoreDisplay ScoreDisp
		{
			set { m_scoreDisplay = value; }
			get { return m_scoreDisplay; }
		}

        //ダメージエフェクト
        private DeadEffect m_deadEffect;
		public DeadEffect DeadEffect
        {
			set { m_deadEffect = value; }
			get { return m_deadEffect; }
        }

        //トラックエフェクト
        private TrackEffect m_trackEffect;
		public TrackEffect TrackEffect
        {
			set { m_trackEffect = value; }
			get { return m_trackEffect; }
        }

		//ブロック
		private MissileBlock[] m_missiles = new MissileBlock[MAX_MISSILES];
		/// <summary>
		/// The array itself is returned, so callers see and change the same pooled entries that
		/// update_missile processes.
		/// </summary>
		public MissileBlock[] Missiles
		{
			get { return m_missiles; }
		}

		//コイン
		private MissileCoin[] m_coins = new MissileCoin[MAX_COINS];
		public MissileCoin[] Coins
		{
			get { return m_coins; }
		}

		//カメラ
		private PlayerOfsCamera m_actorCamera;
		private Camera m_siCamera;
		private Camera m_topCamera;
		private Camera m_frontCamera;
		private Camera m_rightCamera;
		private Camera m_farCamera;
		private ActionGameCamera m_actionGameCamera;
		private BattleCamera m_battleCamera;
		private VS2DCamera m_vs2DCamera;
		private ViewCamera m_viewCamera;
		private List<Camera> m_cameraList = new List<Camera>();
		/// <summary>
		/// Index into m_cameraList that ActiveCamera reads. The value must stay within 0 to
		/// Cameras.Count - 1, or ActiveCamera throws.
		/// </summary>
		public IntObj m_activeCameraID = new IntObj( 0 );
		/// <summary>
		/// Each value is the position at which the constructor adds that camera to m_cameraList,
		/// and reset_scene writes replacement cameras back through the same values. The aliases
		/// share a slot: SICamera with SiCamera, LightCamera with RightCamera, ActionCamera with
		/// GameCamera. Changing the order of the constructor's Add calls would break both.
		/// </summary>
		public enum CameraID
		{
			ActorCamera  = 0,
			SiCamera     = 1,
			SICamera     = SiCamera,
			TopCamera    = 2,
			FrontCamera  = 3,
			RightCamera  = 4,
			LightCamera  = RightCamera,
			GameCamera   = 5,
			ActionCamera = GameCamera,
			BattleCamera = 6,
			VS2DCamera   = 7,
			FarCamera    = 8,
			ViewCamera   = 9
		};
		public PlayerOfsCamera ActorCamera { get { return m_actorCamera; } }
		/// <summary>
		/// Resolved on every access, so switching m_activeCameraID takes effect immediately for
		/// UpdateCamera, the shadow fit and add_dead_effect.
		/// </summary>
		public Camera ActiveCamera { get { return m_cameraList[m_activeCameraID.Value]; } }
		public Camera SICamera { get { return m_siCamera; } }
		public Camera FrontCamera { get { return m_frontCamera; } }
		public ActionGameCamera GameCamera
		{
			set { m_actionGameCamera = value; }
			get { return m_actionGameCamera; }
		}
		public BattleCamera BattleCamera
		{
			set { m_battleCamera = value; }
			get { return m_battleCamera; }
		}
		public VS2DCamera VS2DCamera
		{
			set { m_vs2DCamera = value; }
			get { return m_vs2DCamera; }
		}
		public ViewCamera ViewCamera
		{
			set { m_viewCamera = value; }
			get { return m_viewCamera; }
		}
		public List<Camera> Cameras { get { return m_cameraList; } }

        //マップ
		private StageMapDrawable m_stageMap;
        public StageMapDrawable StageMap
        {
			set { m_stageMap = value; }
			get { return m_stageMap; }
        }
		private bool[] m_starExist = new bool[100];
		public bool[] StarExists { get { return m_starExist; } }

		//倍率
		public FloatObj m_sceneSpeed = new FloatObj( 1 );
		public FloatObj m_effectSpeed = new FloatObj( 1 );
		public FloatObj m_cameraSpeed = new FloatObj( 1 );
		/// <summary>
		/// These properties read and write the Value of the shared FloatObj instances, so any
		/// holder of m_sceneSpeed sees the same number.
		/// </summary>
		public float SceneSpeed { get { return m_sceneSpeed.Value; } set { m_sceneSpeed.Value = value; } }
		public float EffectSpeed { get { return m_effectSpeed.Value; } set { m_effectSpeed.Value = value; } }
		public float CameraSpeed { get { return m_cameraSpeed.Value; } set { m_cameraSpeed.Value = value; } }

		//シーンイベント
		private List<SceneEvent> m_sceneEvents = new List<SceneEvent>();
		public List<SceneEvent> SceneEvents { get { return m_sceneEvents; } }
		public SceneEventGetKey m_sceneEventGetKey;
		public SceneEventGetOneUp m_sceneEventGetOneUp;
		public SceneEventGetSkull m_sceneEventGetSkull;
		public SceneEventGetDokuro m_sceneEventGetDokuro;
		public SceneEventThroughGate m_sceneEventThroughGate;
		public SceneEventDead m_sceneEventDead;
		public SceneEventRedDead m_sceneEventRedDead;
		public SceneEventGetStar m_sceneEventGetStar;
		public SceneEventGetHeart m_sceneEventGetHeart;
		public SceneEventStageStart m_sceneEventStageStart;
		/// <summary>
		/// True as soon as any event reports IsActive. It is false when the list is empty.
		/// </summary>
		public bool IsActiveSceneEvent
		{
			get
			{
				foreach( SceneEvent sceneEvent in m_sceneEvents ){
					if( sceneEvent.IsActive ) return true;
				}
				return false;
			}
		}
		
		//変数
		public bool DeadEventEnable = true;
		/// <summary>
		/// In VS mode, a hit that takes HP to zero or below starts the dead event here. The extra
		/// framing box around the player in the VS2D camera is skipped in this mode.
		/// </summary>
		public bool VSMode = false;
		public bool IsSceneEnd = false;
		public List<Actor> VSModeActors = new List<Actor>();

		//影用の箱
		private BoundingBox m_shadowBox;

		//コンテンツ
		private ContentManager Content;

		//シーンリセット
		public void reset_scene()
		{
			// Ends every scene event and takes all blocks out of play. Coins are not touched here.
			foreach( SceneEvent sceneEvent in m_sceneEvents ) sceneEvent.terminate();
			foreach( Missile bl in m_missiles ) bl.Exist = false;
			// The actor, game and view cameras are replaced by fresh instances built exactly as in
			// the constructor and stored into the same list slots. The other cameras keep their
			// current state, and any outside reference to an old instance now points to a camera
			// that is no longer in the list.
			m_actorCamera = new PlayerOfsCamera( 10, 3000, 10, 60 );
			m_actorCamera.Name = "ActorCamera";
			m_actorCamera.aspect = LaGraphic.graphics_device;
			m_actorCamera.init_pos();
			m_actorCamera.set_golfball_pos( new Vector3( 0 , 10, 0), false );
			m_cameraList[(int)CameraID.ActorCamera] = m_actorCamera;
			m_actionGameCamera = new ActionGameCamera();
			m_actionGameCamera.Name = "ActionGameCamera";
			m_actionGameCamera.aspect = LaGraphic.graphics_device;
			m_actionGameCamera.Type = Camera.ProjType.perspective;
			m_actionGameCamera.Fov = 60.0f;
			m_cameraList[(int)CameraID.GameCamera] = m_actionGameCamera;
			m_viewCamera = new ViewCamera();
			m_viewCamera.Name = "ViewCamera";
			m_viewCamera.aspect = LaGraphic.graphics_device;
			m_cameraList[(int)CameraID.ViewCamera] = m_viewCamera;
			// Both effects must already be assigned, because clear is called on them without a
			// null check.
			m_deadEffect.clear();
			m_trackEffect.clear();
			// GameCamera now returns the instance created just above. Zoom cancel is off in demo
			// play and on otherwise.
			if (IsDemoPlay) GameCamera.IsZoomCancel = false;
			else GameCamera.IsZoomCancel = true;
			// Only the coin counters are reset here. Score, lives and death count survive a scene
			// reset; reset_num_becky clears those.
			m_coinNumG = 0;
			m_coinNumS = 0;
		}

		//ベッキー数
		private int m_numBecky = 3;
		/// <summary>
		/// Lives counter, starting at 3. reset_num_becky sets it back to 3.
		/// </summary>
		public int NumBecky
		{
			get { return m_numBecky; }
			set { m_numBecky = value; }
		}

		//死亡数
		private int m_deadCount = 0;
		public int DeadCount
		{
			get { return m_deadCount; }
			set { m_deadCount = value; }
		}

		//ベッキー数、点数リセット
		public void reset_num_becky()
		{
			// Full new-game reset: lives, deaths, score, both one-up flags and both coin counters.
			// Cameras and actors are left untouched.
			m_numBecky = 3;
			m_deadCount = 0;
			m_score = 0;
			m_score1UpEnable = true;
			m_next1UpItem = false;
			m_coinNumG = 0;
			m_coinNumS = 0;
		}

		//コイン数
		private int m_coinNumG = 0;
		public int CoinNumG
		{
			set { m_coinNumG = value; }
			get { return m_coinNumG; }
		}
		private int m_coinNumS = 0;
		public int CoinNumS
		{
			set { m_coinNumS = value; }
			get { return m_coinNumS; }
		}

		//1UPエフェクトON
		private bool m_score1UpEnable = true;
		public bool Score1UpEnable
		{
			get { return m_score1UpEnable; }
			set { m_score1UpEnable = value; }
		}

		//1UP獲得可能
		private bool m_next1UpItem = false;
		public bool Next1UpItem
		{
			set { m_next1UpItem = value; }
			get { return m_next1UpItem; }
		}

		//得点
		int[] oneUpScore = new int[]{ 20000, 50000, 100000 };
		private int m_score = 0;
		public int SCORE { get { return m_score; } }
		public int score { get { return m_score; } set { m_score = value; } }
		/// <summary>
		/// When one-ups are enabled, any addition that moves the score from below a threshold
		/// (20000, 50000 or 100000) to at or above it sets m_next1UpItem. For example, 19500 + 1000
		/// = 20500 crosses 20000. One addition that crosses several thresholds still sets the
		/// single flag once, because of the break. A negative val can never set it. Nothing in this
		/// class clears the flag except reset_num_becky.
		/// </summary>
		public void add_score(int val)
		{
			// Threshold checks use the score before it is increased, so the addition is compared
			// against m_score and m_score + val.
			if( m_score1UpEnable ) {
				for( int i = 0; i < oneUpScore.Length; ++i ) {
					if( m_score < oneUpScore[i] && m_score + val >= oneUpScore[i] ) {
						m_next1UpItem = true;
						break;
					}
				}
			}
			m_score += val;
		}
		public void add_score( int val , Vector3 pos )
		{
			// The score is added first, then the popup is shown at pos. ScoreDisp must be
			// assigned.
			add_score( val );
			ScoreDisp.add( val, pos );
		}
		public void add_dead_effect( int val, Vector3 pos, float deadColorPower, int numTrack, float colorPowerMin, float colorPowerMax )
		{
			// Same as the full overload with a delay of 0 applied to every track node.
			add_dead_effect( val, pos, deadColorPower, numTrack, colorPowerMin, colorPowerMax, 0 );
		}
		public void add_dead_effect( int val, Vector3 pos, float deadColorPower, int numTrack, float colorPowerMin, float colorPowerMax, float time )
		{
			// axisZ is the active camera's viewing direction. Each random track direction has its
			// component along this axis removed, so the trails spread in the screen plane.
			Camera camera = ActiveCamera; 
			Vector3 axisZ = camera.Interest - camera.Position;
			axisZ.Normalize();
			DeadEffect.add( val, pos, deadColorPower );
			// With numTrack 0 the loop never runs, so the division below never happens and only
			// the dead effect is added.
			for( int i = 0; i < numTrack; i++ )
			{
				// t runs from 1/numTrack up to exactly 1. With numTrack 4 it is 0.25, 0.5, 0.75
				// and 1.0, so colorPower goes up to colorPowerMax and never reaches colorPowerMin
				// itself.
				float t = ( (float)i + 1 ) / numTrack;
				Vector3 first = Vector3Util.rand();
				Vector3 second = Vector3Util.rand();
				float colorPower = ( colorPowerMax - colorPowerMin ) * t + colorPowerMin;
				// Subtracting axisZ times the dot product removes the part of the vector along the
				// view axis. Normalize then restores unit length before the vectors are scaled by
				// 50.
				float nd1 = Vector3.Dot( first, axisZ );
				first -= axisZ * nd1;
				first.Normalize();
				float nd2 = Vector3.Dot( second, axisZ );
				second -= axisZ * nd2;
				second.Normalize();
				TrackEffect.Node n = TrackEffect.add( val, pos, first * 50, second * 50, colorPower );
				// TrackEffect.add can return null, so the delay is set only on a node that was
				// actually created.
				if( n != null ) n.Time = time;
			}
		}

        //ストップウォッチ
        public static Stopwatch s_stopwatch = new Stopwatch();

        //終了
        public void exit()
        {
            // Releases the actors but leaves every list filled, unlike remove_all_actors.
            foreach (Actor actor in m_actors) {
                actor.release();
            }
        }

        //コンストラクタ
        public Scene(ContentManager content)
        {
			// Kept for the add_actor overloads, which load models and avatar data through it.
			Content = content;

			// Both pools are filled here so that no entry is ever null. The update loops,
			// add_missile and add_coin all touch every slot without checks.
			for( int i = 0; i < m_missiles.Length; ++i ) {
				m_missiles[i] = new MissileBlock( Vector3.Zero, Vector3.Zero, 0 );
			}
			for( int i = 0; i < m_coins.Length; ++i ) {
				m_coins[i] = new MissileCoin( Vector3.Zero, Vector3.Zero, 1, 100 );
			}

			//actor camera
			m_actorCamera = new PlayerOfsCamera( 10, 3000, 10, 60 );
			m_actorCamera.Name = "ActorCamera";
			m_actorCamera.aspect = LaGraphic.graphics_device;
			m_actorCamera.init_pos();
			m_actorCamera.set_golfball_pos( new Vector3( 0 , 10, 0), false );
			// Cameras are appended in CameraID order. The slot of each camera in this list must
			// match its enum value.
			m_cameraList.Add( m_actorCamera );

			//SCENE入門 camera
			m_siCamera = new Camera();
			m_siCamera.Name = "SICamera";
			m_siCamera.aspect = LaGraphic.graphics_device;
			m_cameraList.Add( m_siCamera );

			//Top camera
			m_topCamera = new Camera();
			m_topCamera.Name = "TopCamera";
			m_topCamera.aspect = LaGraphic.graphics_device;
			m_topCamera.Type = Camera.ProjType.ortho;
			// This camera looks straight down the Y axis, so its up vector is Forward rather than
			// a vector along Y.
			m_topCamera.m_up = Vector3.Forward;
			m_topCamera.m_int = Vector3.Zero;
			m_topCamera.m_pos = new Vector3( 0, 100, 0 );
			// The orthographic size is 5% of the preferred back buffer in pixels. For example,
			// 1280 by 720 gives 64 by 36.
			m_topCamera.OrthoW = LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.05f;
			m_topCamera.OrthoH = LaGraphic.graphics_device_manager.PreferredBackBufferHeight * 0.05f;
			m_cameraList.Add( m_topCamera );

			// Front camera
			m_frontCamera = new Camera();
			m_frontCamera.Name = "FrontCamera";
			m_frontCamera.aspect = LaGraphic.graphics_device;
			m_frontCamera.Type = Camera.ProjType.ortho;
			m_frontCamera.m_int = Vector3.Zero;
			m_frontCamera.m_pos = new Vector3( 0, 0, 100 );
			m_frontCamera.OrthoW = LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.05f;
			m_frontCamera.OrthoH = LaGraphic.graphics_device_manager.PreferredBackBufferHeight * 0.05f;
			m_cameraList.Add( m_frontCamera );

			// Right camera
			m_rightCamera = new Camera();
			m_rightCamera.Name = "RightCamera";
			m_rightCamera.aspect = LaGraphic.graphics_device;
			m_rightCamera.Type = Camera.ProjType.ortho;
			m_rightCamera.m_int = Vector3.Zero;
			m_rightCamera.m_pos = new Vector3( 100, 0 , 0);
			m_rightCamera.OrthoW = LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.05f;
			m_rightCamera.OrthoH = LaGraphic.graphics_device_manager.PreferredBackBufferHeight * 0.05f;
			m_cameraList.Add( m_rightCamera );

			//action game camera
			m_actionGameCamera = new ActionGameCamera();
			m_actionGameCamera.Name = "ActionGameCamera";
			m_actionGameCamera.aspect = LaGraphic.graphics_device;
			m_actionGameCamera.Type = Camera.ProjType.perspective;
			m_actionGameCamera.Fov = 60.0f;
			m_cameraList.Add( m_actionGameCamera );

			//Battle camera
			m_battleCamera = new BattleCamera();
			m_battleCamera.Name = "BattleCamera";
			m_battleCamera.aspect = LaGraphic.graphics_device;
			m_battleCamera.Type = Camera.ProjType.perspective;
			m_battleCamera.Fov = 40.0f;
			m_cameraList.Add( m_battleCamera );

			//VS2D camera
			m_vs2DCamera = new VS2DCamera();
			m_vs2DCamera.Name = "VS2DCamera";
			m_vs2DCamera.aspect = LaGraphic.graphics_device;
			m_vs2DCamera.Type = Camera.ProjType.perspective;
			m_vs2DCamera.Fov = 45.0f;
			m_cameraList.Add( m_vs2DCamera );

			// far camera
			m_farCamera = new Camera();
			m_farCamera.Name = "FarCamera";
			m_farCamera.aspect = LaGraphic.graphics_device;
			m_farCamera.m_int = new Vector3( 0, 35, 0 );
			m_farCamera.m_pos = new Vector3( 0, 35, 60 );
			m_cameraList.Add( m_farCamera );

			//view camera
			m_viewCamera = new ViewCamera();
			m_viewCamera.Name = "ViewCamera";
			m_viewCamera.aspect = LaGraphic.graphics_device;
			m_cameraList.Add( m_viewCamera );

			// Count - 1 is 9, so the view camera starts out active.
			m_activeCameraID.Value = m_cameraList.Count - 1;

			//scene event
			m_sceneEventGetKey = new SceneEventGetKey( this );
			// Each event gets a back reference to this scene. The order of Add calls here is the
			// order in which update_scene updates the events.
			m_sceneEvents.Add( m_sceneEventGetKey );
			m_sceneEventGetOneUp = new SceneEventGetOneUp( this );
			m_sceneEvents.Add( m_sceneEventGetOneUp );
			m_sceneEventGetSkull = new SceneEventGetSkull( this );
			m_sceneEvents.Add( m_sceneEventGetSkull );
			m_sceneEventGetDokuro = new SceneEventGetDokuro( this );
			m_sceneEvents.Add( m_sceneEventGetDokuro );
			m_sceneEventThroughGate = new SceneEventThroughGate( this );
			m_sceneEvents.Add( m_sceneEventThroughGate );
			m_sceneEventDead = new SceneEventDead( this );
			m_sceneEvents.Add( m_sceneEventDead );
			m_sceneEventRedDead = new SceneEventRedDead( this );
			m_sceneEvents.Add( m_sceneEventRedDead );
			m_sceneEventGetStar = new SceneEventGetStar( this );
			m_sceneEvents.Add( m_sceneEventGetStar );
			m_sceneEventGetHeart = new SceneEventGetHeart( this );
			m_sceneEvents.Add( m_sceneEventGetHeart );
			m_sceneEventStageStart = new SceneEventStageStart( this );
			m_sceneEvents.Add( m_sceneEventStageStart );
		}


		//初期化
		public void init ()
		{
			// Recreates both pools, which discards any blocks or coins currently in flight.
			for( int i = 0; i < m_missiles.Length; ++i ) {
				m_missiles[i] = new MissileBlock( Vector3.Zero, Vector3.Zero, 0 );
			}
			for( int i = 0; i < m_coins.Length; ++i ) {
				m_coins[i] = new MissileCoin( Vector3.Zero, Vector3.Zero, 1, 100 );
			}

            // ScoreDisp must be assigned before init runs.
            m_scoreDisplay.clear();
			Sprite sprite = new Sprite( "SphereShadow" );
			Texture2D tex = sprite.Texture;
			Rectangle rect = sprite.SourceRest;
			m_sphereShadow = new SphereShadow();
			// Converts the sprite's pixel rectangle to texture coordinates. A 32 by 32 rect at
			// (64, 0) on a 256 by 256 texture gives (0.25, 0) to (0.375, 0.125).
			m_sphereShadow.set_tex_and_uv( tex, new Vector2( (float)rect.X / tex.Width, (float)rect.Y / tex.Height ), new Vector2( (float)( rect.X + rect.Width ) / tex.Width, (float)( rect.Y + rect.Height ) / tex.Height ) );
		}

		public void modify_aspect()
		{
			// Every camera gets the current device, and then the screen size is refreshed. The
			// orthographic widths set in the constructor are not recomputed.
			foreach( Camera camera in m_cameraList ) {
				camera.aspect = LaGraphic.graphics_device;
			}
			LaGraphic.modify_screen_size();
		}

		//アップデート終了待ち
		public int wait_for_update()
		{
			// Spins until every actor reports is_terminate_update and returns the number of extra
			// passes, which is 0 if all have already finished or there are no actors. The loop
			// does not sleep, yield or time out.
			int count = 0;
			while( true )
			{
				bool endUpdate = true;
				foreach( Actor actor in Actors ){
					if( !actor.is_terminate_update() ) endUpdate = false;
				}
				if( endUpdate ) break;
				++count;
			}
			return count;
		}

		//カメラアップデート
		public void UpdateCamera( float elapsed )
		{
			// Each block below compares its camera with ActiveCamera, so only the active camera
			// moves in a given frame. The shadow fit and the sound update at the end always run.
			if( m_actorCamera == ActiveCamera )
			{
				//マウスで、視点移動
				if( !MouseControl.Instance.is_drag() )
				{
					//data
					Matrix mat;
					Vector3 pos;

					//key操作無効のため、真っ直ぐに向く
					mat = Matrix.Identity;

					//ピラーアクター配置
					pos = Vector3.Zero;
					// While the mouse is not dragging, the ball position follows the active actor.
					// A LaSkeleton uses node 31 and any other skeleton uses node 0, each scaled by
					// CharScaling. With no active actor the position is the origin plus PanOfs.
					if( m_activeActor != null )
					{
						m_activeActor.Skeleton.get_root_matrix( out mat );
						if( m_activeActor.Skeleton is LaSkeleton ){
							m_activeActor.Skeleton.get_global_pos( 31, out pos );
							pos = Vector3.Transform( pos, m_activeActor.Skeleton.CharScaling );
						}
						else{
							Vector3 v;
							m_activeActor.Skeleton.get_global_pos( 0, out v );
							pos = Vector3.Transform( v, m_activeActor.Skeleton.CharScaling );
						}
						// The height is not taken from the node. It is HeightOfs plus the Y
						// translation of CharScaling.
						pos.Y = m_actorCamera.HeightOfs + m_activeActor.Skeleton.CharScaling.M42;
					}
					// PanOfs is added after the height override, so panning still moves the ball
					// vertically.
					pos += m_actorCamera.PanOfs;

					//行列に、位置を設定
					mat.Translation = pos;
					m_actorCamera.set_golfball_pos( pos, true );
				}

				//カメラ動作
				m_actorCamera.operate( elapsed );
				m_actorCamera.calc_matrix();
			}

			//SI camera
			if( m_siCamera == ActiveCamera ) {
				m_siCamera.calc_matrix();
			}

			//top camera
			if( m_topCamera == ActiveCamera ) {
				m_topCamera.calc_matrix();
			}

			//front camera
			if( m_frontCamera == ActiveCamera ) {
				m_frontCamera.calc_matrix();
			}

			//right camera
			if( m_rightCamera == ActiveCamera ) {
				m_rightCamera.calc_matrix();
			}

			//アクションゲーム用カメラ
			if( m_actionGameCamera == ActiveCamera && ActiveActor != null ) {
				if( m_actionGameCamera.Target == ActiveActor ) {
					//ターゲット位置設定
					m_actionGameCamera.TargetPos = ActiveActor.Center;

					//ステータス設定
					if( ActiveActor.ActiveAction != null ) {
						if( ActiveActor.ActiveAction.Name == "Kamae"
						|| ActiveActor.ActiveAction.Name == "Crouch"
						)
						{
							m_actionGameCamera.Status = ActionGameCamera.EStatus.attack;
						}
						else if( ActiveActor.ActiveAction.Name == "LookUp" ){
							m_actionGameCamera.Status = ActionGameCamera.EStatus.lookUp;
						}
						else if( ActiveActor.Skeleton.DirectionScaled.X > 0 ) {
							m_actionGameCamera.Status = ActionGameCamera.EStatus.right;
						}
						else {
							m_actionGameCamera.Status = ActionGameCamera.EStatus.left;
						}
					}
				}
				else {
					// Any other target is framed 5 units above its position on a fixed Z of -12,
					// with the stage status.
					Vector3 pos = m_actionGameCamera.Target.Position;
					pos.Y += 5;
					pos.Z = -12;
					m_actionGameCamera.TargetPos = pos;
					m_actionGameCamera.Status = ActionGameCamera.EStatus.stage;
				}
				//ゲームカメラ動作
				m_actionGameCamera.operate( elapsed );
				m_actionGameCamera.calc_matrix();
			}

			//バトルカメラ
			if( m_battleCamera == ActiveCamera ) {
				// Copies the positions of the first two actors named actor0 or boss0, in Actors
				// order, into slots 0 and 1. A missing actor leaves its slot with last frame's
				// value. The ground is set to one unit above the stage offset.
				int cnt = 0;
				for( int i = 0; i < Actors.Count; ++i ) {
					if( cnt >= 2 ) break;
					if( Actors[i].Name != "actor0" && Actors[i].Name != "boss0" ) continue;
					m_battleCamera.m_actorPos[cnt] = Actors[i].Position;
					++cnt;
				}
				//床
				m_battleCamera.GroundHeight = StageMap.Offset.Y + StageMap.UnitSize.Y * 1;
				//動作
				m_battleCamera.operate( elapsed );
				m_battleCamera.calc_matrix();
			}

			//VSカメラ
			if( m_vs2DCamera == ActiveCamera ) {
				// While the scene has not ended, the box to frame is chosen by priority: stage
				// start, key, gate, skull, then the normal play view. The stage box and the camera
				// update after this block run even after the scene ends.
				if( !IsSceneEnd ) {
					// At stage start, both the previous box and the target box are set to the
					// whole stage, with a near ratio of 0.01.
					if( m_sceneEventStageStart.IsActive ) {
						m_vs2DCamera.m_prevBox = StageMap.BBox;
						m_vs2DCamera.m_actorBBox = StageMap.BBox;
						m_vs2DCamera.NearRatio = 0.01f;
					}
					else if( m_sceneEventGetKey.IsActive ) {
						// Merges the boxes of up to two actors named actor0, boss0 or key0. If
						// none exist, the target box stays zero-sized at the origin.
						BoundingBox bbox = new BoundingBox( Vector3.Zero, Vector3.Zero );
						int cnt = 0;
						for( int i = 0; i < Actors.Count; ++i ) {
							if( cnt >= 2 ) break;
							if( Actors[i].Name != "actor0" && Actors[i].Name != "boss0" && Actors[i].Name != "key0" ) continue;
							if( cnt == 0 ) bbox = Actors[i].BBox;
							else bbox = BoundingBox.CreateMerged( Actors[i].BBox, bbox );
							++cnt;
						}
						m_vs2DCamera.m_actorBBox = bbox;
					}
					else if( m_sceneEventThroughGate.IsActive ) {
						// Frames the tobira0 actor raised by 5 units. If several exist, the last
						// one in Actors wins, and if none exist the previous target box is kept.
						for( int i = 0; i < Actors.Count; ++i ) {
							if( Actors[i].Name != "tobira0" ) continue;
							BoundingBox b = Actors[i].BBox;
							b.Min.Y += 5;
							b.Max.Y += 5;
							m_vs2DCamera.m_actorBBox = b;
						}
					}
					else if( m_sceneEventGetSkull.IsActive ) {
						// The skull event frames up to two tobira0 actors, raising the box in Y,
						// or up to two key0 actors, or else the whole stage.
						if( m_sceneEventGetSkull.IsFocusTobira ) {
							BoundingBox bbox = new BoundingBox( Vector3.Zero, Vector3.Zero );
							int cnt = 0;
							for( int i = 0; i < Actors.Count; ++i ) {
								if( cnt >= 2 ) break;
								if( Actors[i].Name != "tobira0" ) continue;
								if( cnt == 0 ) bbox = Actors[i].BBox;
								else bbox = BoundingBox.CreateMerged( Actors[i].BBox, bbox );
								bbox.Max.Y += 5;
								bbox.Min.Y += 5;
								++cnt;
							}
							m_vs2DCamera.m_actorBBox = bbox;
						}
						else if( m_sceneEventGetSkull.IsFocusKey ) {
							BoundingBox bbox = new BoundingBox( Vector3.Zero, Vector3.Zero );
							int cnt = 0;
							for( int i = 0; i < Actors.Count; ++i ) {
								if( cnt >= 2 ) break;
								if( Actors[i].Name != "key0" ) continue;
								if( cnt == 0 ) bbox = Actors[i].BBox;
								else bbox = BoundingBox.CreateMerged( Actors[i].BBox, bbox );
								++cnt;
							}
							m_vs2DCamera.m_actorBBox = bbox;
						}
						else {
							m_vs2DCamera.m_actorBBox = StageMap.BBox;
						}
					}
					else {
						// Normal play merges up to two actors named actor0 or boss0. If neither
						// exists, the box starts as a zero-sized box at the origin.
						BoundingBox bbox = new BoundingBox( Vector3.Zero, Vector3.Zero );
						int cnt = 0;
						for( int i = 0; i < Actors.Count; ++i ) {
							if( cnt >= 2 ) break;
							if( Actors[i].Name != "actor0" && Actors[i].Name != "boss0" ) continue;
							if( cnt == 0 ) bbox = Actors[i].BBox;
							else bbox = BoundingBox.CreateMerged( Actors[i].BBox, bbox );
							++cnt;
						}
						// Outside VS mode, PlayerActor must be set, because its ActionControl is
						// read without a null check.
						if( !VSMode ) {
							ActionControlPerson apc = PlayerActor.ActionControl as ActionControlPerson;
							if( apc != null ) {
								BoundingBox b = new BoundingBox();
								// Adds a 24-unit cube centered 20 × TurnDirRatio units to the side
								// of the player, so the view leads in the turn direction. With
								// TurnDirRatio 1 and the player at X 100, the cube spans X 108 to
								// 132.
								Vector3 p = apc.Actor.Position + Vector3.Right * apc.TurnDirRatio * 20;
								b.Min = p - Vector3.One * 12;
								b.Max = p + Vector3.One * 12;
								bbox = BoundingBox.CreateMerged( b, bbox );
							}
							// The near ratio eases toward 0.05 by at most elapsed × 0.01 per
							// frame, instead of jumping.
							m_vs2DCamera.NearRatio = FloatUtil.to_near( m_vs2DCamera.NearRatio, 0.05f, elapsed * 0.01f );
						}
						// The whole chosen box is raised by 5 units before it is handed to the
						// camera.
						bbox.Min.Y += 5;
						bbox.Max.Y += 5;
						m_vs2DCamera.m_actorBBox = bbox;
					}
				}
				// The stage box is refreshed every frame even when the target box is left
				// unchanged.
				m_vs2DCamera.m_stageBBox = StageMap.BBox;
				m_vs2DCamera.operate( elapsed );
				m_vs2DCamera.calc_matrix();
			}

			//View カメラ
			if( m_viewCamera == ActiveCamera && ActiveActor != null ) {
				// Runs only with an active actor. A camera targeting it follows its Center and
				// keeps its current status.
				if( m_viewCamera.Target == ActiveActor ) {
					//ターゲット位置設定
					m_viewCamera.TargetPos = ActiveActor.Center;
				}
				else {
					// Any other target is read as a SkeletonNode, and the camera aims 2 units
					// below that node's render translation with the stage status.
					Vector3 pos = ( m_viewCamera.Target as SkeletonNode ).m_matForRender.Translation;
					pos.Y -= 2;
					m_viewCamera.TargetPos = pos;
					m_viewCamera.Status = ViewCamera.EStatus.stage;
				}
				//ゲームカメラ動作
				m_viewCamera.operate( elapsed );
				m_viewCamera.calc_matrix();
			}

			//影カメラ
			m_shadowBox.Min = StageMap.Offset;
			m_shadowBox.Max = StageMap.Offset;
			m_shadowBox.Max.X += StageMap.UnitSize.X * StageMap.CountX;
			m_shadowBox.Max.Y += StageMap.UnitSize.Y * StageMap.CountY;
			m_shadowBox.Max.Z += StageMap.UnitSize.Z * StageMap.CountZ;

			//最終マトリクスの注視点を取得
			Vector3 interestForShadow = ActiveCamera.Interest;

			//AABB
			BoundingBox boxNear;
			// The near box spans ±8 in X and Y and ±2.5 in Z around the active camera's interest
			// point.
			boxNear.Min = interestForShadow;
			boxNear.Max = interestForShadow;
			boxNear.Min.X -= 8;
			boxNear.Max.X += 8;
			boxNear.Min.Y -= 8;
			boxNear.Max.Y += 8;
			boxNear.Min.Z -= 2.5f;
			boxNear.Max.Z += 2.5f;

			//AABB
			float distShadow = ( ActiveCamera.Interest - ActiveCamera.Position ).Length() * ( ActiveCamera.Fov / 60 );
			float limitMin = 24;
			float limitMax = 32;
			// Below 24, the middle box (±3, ±3, ±2) is blended with the near box.
			if( distShadow < limitMin ) {
				BoundingBox boxMiddle;
				boxMiddle.Min = interestForShadow;
				boxMiddle.Max = interestForShadow;
				boxMiddle.Min.X -= 3;
				boxMiddle.Max.X += 3;
				boxMiddle.Min.Y -= 3;
				boxMiddle.Max.Y += 3;
				boxMiddle.Min.Z -= 2.0f;
				boxMiddle.Max.Z += 2.0f;

				float limitMinNear = 5;
				// The blend factor is (d − 5)/19, clamped to 0..1. For example, d = 14.5 gives
				// 0.5, and any d of 5 or less gives 0.
				float blend = FloatUtil.limit( ( distShadow - limitMinNear ) / ( limitMin - limitMinNear ), 0, 1 );
				m_shadowBox = BoundingBoxUtil.blend( ref boxMiddle, ref boxNear, blend );
			}

			//AABB
			else {
				BoundingBox boxFar;
				boxFar.Min = interestForShadow;
				boxFar.Max = interestForShadow;
				boxFar.Min.X -= 50;
				boxFar.Max.X += 50;
				boxFar.Min.Y -= 50;
				boxFar.Max.Y += 50;
				boxFar.Min.Z -= 15;
				boxFar.Max.Z += 15;

				//AABB
				float blend = FloatUtil.limit( ( distShadow - limitMin ) / ( limitMax - limitMin ), 0, 1 );
				// From 24 up, the factor is (d − 24)/8, clamped. d = 28 gives 0.5 between the near
				// box and the far box (±50, ±50, ±15), and 32 or more gives 1.
				m_shadowBox = BoundingBoxUtil.blend( ref boxNear, ref boxFar, blend );
			}

			// When shadows are on, the map is fitted to the box either from the active camera or
			// from the fixed far camera, depending on IsNormalCamera.
			if( ShadowMap.is_enable() ) {
				if( ShadowMap.IsNormalCamera ) ShadowMap.update_camera( m_shadowBox, ActiveCamera );
				else ShadowMap.update_camera( m_shadowBox, m_farCamera );
			}

			//サウンド位置更新
			Camera soundCamera = ActiveCamera;
			// The listener follows the active camera every frame: its position, its normalized
			// look direction, its up vector and a zero vector.
			Vector3 dirForSound = soundCamera.m_int - soundCamera.m_pos;
			dirForSound.Normalize();
			SoundManager.ApplyEmitter(
				soundCamera.m_pos
				, dirForSound
				, soundCamera.m_up
				, Vector3.Zero
			);
		}

		//コインアップデート
		public void update_coin( float elapsed )
		{
			// First pass: each coin updates, and each coin still existing is tested against the
			// stage by the horizontal and the vertical check. Both checks can hit in the same
			// frame, so hit_plane may run twice.
			foreach( MissileCoin mc in m_coins ) {
				mc.update( elapsed );
				//コインと地面の当たり判定
				if( mc.Exist ) {
					Plane plane;
					plane.Normal = Vector3.Up;
					plane.D = 0;
					Vector3 normal = Vector3.Zero;
					ColiRaySphere collision = null;
					int stageBit = 30;
					if( StageMap.collision_check_h( mc.ColiRaySpheres, out plane, out normal, out collision, 0, 2, stageBit ) ) {
						mc.hit_plane( plane, collision, elapsed );
					}
					if( StageMap.collision_check_v( mc.ColiRaySpheres, out plane, out normal, out collision, 0, 2, stageBit ) ) {
						mc.hit_plane( plane, collision, elapsed );
					}
				}
			}
			//アクターとコインの衝突判定
			for( int i = 0; i < m_coins.Length; ++i ) {
				MissileCoin mc = m_coins[i];
				//出現状態
				if( !mc.IsGettable ) continue;
				//コインの箱を取得
				BoundingBox mcBox = mc.HitBox;
				//プレイヤーとのチェック
				Actor actor = PlayerActor;
				// Only PlayerActor can collect coins, and it must be set. The player is tested
				// against its own yarare group spheres.
				if( actor.IsExist && actor.Visibility )
				{
					//アクター情報
					Matrix actorMat = actor.Matrix;
					ColiGroup yarareGroup = actor.YarareGroup;
					if( yarareGroup != null && yarareGroup.m_index != null ){
						int count = yarareGroup.m_index.Length;

						//それぞれのコリジョンが衝突しているか
						for( int k = 0; k < count; ++k )
						{
							ColiBase colli = actor.Collision.m_coli[yarareGroup.m_index[k]];
							ColiSphere sphere = colli as ColiSphere;
							if( sphere != null )
							{
								//球を計算
								BoundingSphere cs = sphere.get_bounding_sphere( ref actorMat );

								//コリジョン
								bool hit; mcBox.Intersects( ref cs, out hit );
								if( hit )
								{
									//コイン削除
									mc.Exist = false;
									GameSound.Play( SoundTrack.COIN );//コイン音
									// A coin worth 100 counts toward CoinNumS with a smaller
									// effect. Any other value counts toward CoinNumG. Neither
									// effect adds tracks.
									int value = mc.CoinValue;
									if( value == 100 ) {
										add_dead_effect( 7, mc.Position, 0.0f, 0, 0.0f, 0.0f );
										CoinNumS += 1;
									}
									else {
										add_dead_effect( 15, mc.Position, 1.0f, 0, 0.0f, 0.0f );
										CoinNumG += 1;
									}
									// Stops at the first sphere that hits, so one coin is
									// collected only once.
									break;
								}
							}
						}
					}
				}
				// Only coins that passed the IsGettable check reach this line. Coins skipped above
				// are not cleared here.
				if( mc.is_destroy() ) {
					mc.Exist = false;
				}
			}
		}

		//ブロックアップデート
		public void update_missile( float elapsed )
		{
			//ブロックと地面の衝突判定
			foreach( MissileBlock bl in m_missiles )
			{
				//ブロック更新
				bl.update( elapsed );
				//ブロックと地面の当たり判定
				if( bl.Exist ) {
					//ステージの箱取得
					int point = 0;
					// A block touching the stage, tested with mask 14, breaks with a sound and a
					// particle and stops existing.
					if( StageMap.collision_check( bl.StageBox, 14, out point ) )
					{
						GameSound.PlayCue( SoundTrack.BrakeBlock );
						ModelEffect.ModelEffectNode e = ActionGame.ParticleExecute.ModelEffectPlayer.get_effect( ModelEffectPlayer.EffectID.BreakBlock );
						e.AddParticle( bl.Position, Vector3.Zero );
						bl.Exist = false;
					}

					//ブロック同士の衝突判定
					foreach( MissileBlock bl2 in m_missiles ) {
						//ブロック同士の当たり判定
						if( !bl2.Exist || bl == bl2 ) continue;
						// Two existing blocks whose hit boxes overlap both break. After that
						// neither is Exist, so the same pair is not broken again when the outer
						// loop reaches the other block.
						if( bl.HitBox.Intersects( bl2.HitBox ) )
						{
							GameSound.PlayCue( SoundTrack.BrakeBlock );
							ModelEffect.ModelEffectNode e = ActionGame.ParticleExecute.ModelEffectPlayer.get_effect( ModelEffectPlayer.EffectID.BreakBlock );
							e.AddParticle( bl.Position, Vector3.Zero );
							e.AddParticle( bl2.Position, Vector3.Zero );
							bl.Exist = false;
							bl2.Exist = false;
						}
					}
				}
			}

			//ブロックとアクターの衝突判定
			foreach( MissileBlock mb in m_missiles) {
				//ブロック用コリジョン有効か
				if( !mb.Exist ) continue;
				//ブロックの箱取得
				BoundingBox mbBox = mb.HitBox;
				//全てのアクターとのチェック
				foreach( Actor actor in Actors )
				{
					//アクター存在確認
					if( !actor.IsExist || !actor.IsCollide || !actor.Visibility || mb.Owner == actor ) continue;
					
					//自分より上にあるブロックにあたらないようにする処理
					if( actor.ActiveAction.check( (int)ActorAction.Frame.ENABLE_GROUND, actor.Frame ) ) {
						// During the ENABLE_GROUND frame window, blocks more than 5 units above
						// the actor are ignored by both the attack test and the damage test.
						Vector3 dir = mb.Position - actor.Position;
						if( dir.Y > 5 ) continue;
					}

					//アクター情報
					Matrix actorMat = actor.Matrix;
					ActionControlPerson apc = actor.ActionControl as ActionControlPerson;
					// Only actors whose control is ActionControlPerson can strike blocks. The
					// attack frame event must fall between PrevFrame and Frame, and any attack
					// sphere touching the block counts.
					if( apc != null ){
						//攻撃判定
						AttackFrameEvent atkEvent = actor.ActiveAction.get_frame_event( (int)ActorAction.Frame.ATTACK ) as AttackFrameEvent;
						if( atkEvent != null && atkEvent.check( actor.PrevFrame, actor.Frame ) ) {
							ColiGroup attackGroup = actor.Collision.find_group( atkEvent.AttackGroup );
							if( attackGroup != null && attackGroup.m_index != null )
							{
								int atkCount = attackGroup.m_index.Length;
								for( int k = 0; k < atkCount; ++k )
								{
									//コリジョン
									ColiBase atkColli = actor.Collision.m_coli[attackGroup.m_index[k]];
									ColiSphere atkSphere = atkColli as ColiSphere;
									if( atkSphere != null )
									{
										//球を計算
										BoundingSphere cs = atkSphere.get_bounding_sphere( ref actorMat );
										//コリジョン
										bool hit; mbBox.Intersects( ref cs, out hit );
										if( hit ) {
										    actor.ActionControl.attack_hit( null );
											GameSound.PlayCue( SoundTrack.BrakeEnemy01 );//嫌な声音
											StageMapDrawable stageMap = StageMap;
											Vector3 pos = mb.Position;
											AttackDir dir = atkEvent.AttackInfo.Dir;
											// A struck block flies at speed 50. It goes down if
											// the actor stands more than a quarter unit above it
											// (for example, with unit height 4 that is more than 1
											// above), up for a downward attack, otherwise away
											// from the actor along X.
											if( ( actor.Position.Y ) > pos.Y + stageMap.UnitSize.Y * 0.25f ) {
												mb.Velocity = Vector3.Down * 50;
											}
											else if( dir == AttackDir.down ) {
												mb.Velocity = Vector3.Up * 50;
											}
											else if( actor.Position.X > pos.X ) {
												mb.Velocity = Vector3.Left * 50;
											}
											else {
												mb.Velocity = Vector3.Right * 50;
											}
											// The striker becomes the owner, so the owner check at
											// the top of the actor loop stops the block from
											// hurting it. m_time restarts from 0.
											mb.Owner = actor;
											mb.m_time = 0;
										}
									}
								}
							}
						}
					}

					//弾打ち判定
					ColiGroup yarareGroup = actor.YarareGroup;
					// The block is consumed only when hit_missile accepts the hit. In VS mode, a
					// hit that leaves HP at zero or below starts the dead event for that actor,
					// unless the event is already running.
					if( yarareGroup != null && yarareGroup.m_index != null ){
						int count = yarareGroup.m_index.Length;

						//それぞれのコリジョンが衝突しているか
						for( int k = 0; k < count; ++k )
						{
							ColiBase colli = actor.Collision.m_coli[yarareGroup.m_index[k]];
							ColiSphere sphere = colli as ColiSphere;
							if( sphere != null )
							{
								//球を計算
								BoundingSphere cs = sphere.get_bounding_sphere( ref actorMat );

								//コリジョン
								bool hit; mbBox.Intersects( ref cs, out hit );
								if( hit && actor.ActionControl.hit_missile( mb ) )
								{
									//ブロック削除
									mb.Exist = false;
									// When the dead event does not need to start, this break still
									// ends the sphere loop for the consumed block.
									if( !VSMode || actor.HP > 0 || m_sceneEventDead.IsActive ) break;
									ActiveActor = actor;
									m_sceneEventDead.start();
									break;
								}
							}
						}
					}
				}
				// Blocks flagged by is_destroy are retired after their actor tests.
				if( mb.is_destroy() ) {
					mb.Exist = false;
				}
			}
		}

		//プレイヤー落ちダメージ判定
		public void player_fall_dead()
		{
			// The player counts as fallen below stage offset Y − 15. With an offset Y of 0, that
			// is any Y under −15.
			float fallDeadPos = -15;
			StageMapDrawable stageMap = StageMap;
			// Starts only while HP is above zero and the dead event is idle, so a long fall
			// triggers the event once. This check runs whether or not VS mode is on.
			if( PlayerActor.Position.Y < stageMap.Offset.Y + fallDeadPos && PlayerActor.HP > 0 && !m_sceneEventDead.IsActive ) {
				m_sceneEventDead.IsFall = true;
				ActiveActor = PlayerActor;
				m_sceneEventDead.start();
			}
		}

		//アクター同士のコリジョンの当たり判定
		private void update_collide_actor( Actor.EGroup groupAttack, Actor.EGroup groupYarare )
		{
			// Both group lists must exist, so reflesh_group_actors must have run at least once.
			// The counts are taken once, so the lists must not change during the loops.
			int cas = m_groupActors[(int)groupAttack].Count;
			int cyr = m_groupActors[(int)groupYarare].Count;

			//攻撃アクターの分だけループ
			for( int i = 0; i < cas; ++i )
			{
				//攻撃アクター
				Actor actor0 = m_groupActors[(int)groupAttack][i];

				//攻撃アクターが非表示のとき
				if( !actor0.Visibility ) continue;
				if( actor0.Pause ) continue;
				if( actor0.ActiveAction == null || actor0.ActionControl == null ) continue;

				//攻撃アクターが攻撃イベント範囲内にいないとき
				if( !actor0.ActiveAction.check( (int)ActorAction.Frame.ATTACK, actor0.PrevFrame, actor0.Frame ) ) continue;

				// The attacker has already passed the ATTACK window test over PrevFrame to Frame.
				// The wall test below runs only for ActionControlPerson attackers.
				ActionControlPerson apc = actor0.ActionControl as ActionControlPerson;

				//握られているアクターの分だけループ
				for( int j = 0; j < cyr; ++j )
				{
					//握られているアクター
					Actor actor1 = m_groupActors[(int)groupYarare][j];

					//非表示
					if( !actor1.Visibility ) continue;

					//攻撃、握られアクターが同じ時
					if( actor0 == actor1 ) continue;

					//妙な上下はじく
					if( apc != null ) {
						//プレイヤー位置
						Vector3 v0 = actor0.Position + Vector3.Up * 2.5f;
						//敵位置
						Vector3 v1 = actor1.Position - v0;
						//ｘ方向の位置を取得
						int sx, sy, sz, tx, ty, tz;
						// The stage cells of both actors are found, with the attacker's point
						// raised by 2.5 units.
						StageMap.get_position( v0, out sx, out sy, out sz );
						StageMap.get_position( actor1.Position, out tx, out ty, out tz );
						//ｘ方向の位置が異なっている
						if( Math.Abs( sx - tx ) > 1 ) {
							// When the X cells are more than one apart, only the cells strictly
							// between them are walked. For sx 10 and tx 6 the walk checks x 7, 8
							// and 9.
							int bit = 12;
							int s = Math.Sign( sx - tx );
							//判定
							bool hit = false;
							for( int x = tx + s; x != sx; x += s ) {
								if( ( bit & 1 << StageMap.get( x, sy, sz ) ) == 0 ) continue;
								// A cell whose value falls in mask 12 blocks the hit. It is let
								// through only when the cell above is clear and the target stands
								// at least 2.5 units above the raised point.
								if( ( bit & 1 << StageMap.get( x, sy + 1, sz ) ) == 0 && v1.Y - 2.5f >= 0 ) continue;
								hit = true;
								break;
							}
							//判定の処理
							if( hit ) continue;
						}
					}
					
					//フォワード攻撃でプレイヤーの後ろを向いていたら、攻撃を飛ばす
					if( actor0.ActiveAction.check_flag( ActionFlag.FOWORD_ATTACK ) ) {
						// A forward-only attack ignores any target behind the attacker's facing
						// direction.
						Vector3 dir = actor1.Position - actor0.Position;
						if( Vector3.Dot( dir, actor0.Skeleton.DirectionScaled ) < 0 ) continue;
					}
					
					//相手がやられ中なら当たり判定しない
					if( actor1.DamageCount != 0 ) continue;
					// Targets in damage, with DamageCount not 0, are already skipped above.
					// Targets without an action or a control are skipped here.
					if( actor1.ActiveAction == null || actor1.ActionControl == null ) continue;
					// Invincible targets can be hit only by an attacker inside its KI_ATTACK
					// frame.
					if( actor1.ActiveAction.check( (int)ActorAction.Frame.INVINCIBLE, actor1.Frame ) && !actor0.ActiveAction.check( (int)ActorAction.Frame.KI_ATTACK, actor0.Frame ) ) continue;//無敵中

					//キャラの判定枠から判定
					if( !actor0.BBox.Intersects( actor1.BBox ) ) continue;

					//攻撃アクターの全ての攻撃
					foreach( FrameEvent frameEvent in actor0.ActiveAction.FrameEvents ) {
						//攻撃イベントでなければ次へ
			            AttackFrameEvent atkFrEvent = frameEvent as AttackFrameEvent;
			            // Every attack frame event active at the current frame is tried, so one
			            // target can be hit by several events in one frame.
			            if(atkFrEvent == null ) continue;
						//表示範囲外なら次へ
						if( !atkFrEvent.check( actor0.Frame ) ) continue;
						//攻撃アクターと握られアクターの位置Z違い弾き
						if( atkFrEvent.AttackInfo.Dir != AttackDir.all && actor0.CurrentPosZ != actor1.CurrentPosZ ) continue;
						//後ろの攻撃なのに、敵がプレイヤーの前にいたら押さない
						if( 0 < Vector3.Dot( actor0.Skeleton.DirectionScaled, actor1.Position - actor0.Position ) && atkFrEvent.AttackInfo.Dir == AttackDir.back ) continue;
						//攻撃アクターの攻撃可能判定集団
						ColiGroup atkGroup = actor0.Collision.find_group( atkFrEvent.AttackGroup );
						//握られアクターの被攻撃判定集団
						ColiGroup yarareGroup = actor1.YarareGroup;

						// An attack may name an alternate hurt group on the target. If the name is
						// not found, the target's default YarareGroup is used.
						if( !string.IsNullOrEmpty( atkFrEvent.AttackInfo.YarareGroupName ) ) {
							ColiGroup newYarareGroup = actor1.Collision.find_group( atkFrEvent.AttackInfo.YarareGroupName );
							if( newYarareGroup != null ) {
								yarareGroup = newYarareGroup;
							}
						}

						//当たり判定
						Plane plane;
						ColiBase colA;
						ColiBase colB;
						float mtvSize;
						// attack_hit is called on the attacker only when the target's yarare
						// accepts the hit.
						if( actor0.Collision.hit_check( actor1.Collision, atkGroup, yarareGroup, out plane, out colA, out colB, out mtvSize ) ) {
							//当たったコリジョンの位置求める
							ColiSphere col = colB as ColiSphere;
							//アクター殴られ
							if( actor1.ActionControl.yarare( actor0, col.CurrentPos, atkFrEvent.AttackInfo ) ) {
								//アクター殴り
								actor0.ActionControl.attack_hit( actor1 );
							}
							//死亡イベント
							if( !m_sceneEventThroughGate.IsActive && VSMode ) {
								// In VS mode, and not during the gate event, a target at zero HP
								// or below starts the dead event once, marked as a non-fall death.
								if( actor1.HP <= 0 && !m_sceneEventDead.IsActive ) {
									ActiveActor = actor1;
									m_sceneEventDead.IsFall = false;
									m_sceneEventDead.start();
								}
							}
						}
					}
				}
			}
		}

		private void update_osiai_actor( Actor.EGroup groupAttack, Actor.EGroup groupYarare, float elapsed ) {
			// Pushes apart overlapping actors in the same Z lane that both have an OsiaiGroup.
			// When both groups are the same, each pair is visited in both orders.
			int cas = m_groupActors[(int)groupAttack].Count;
			int cyr = m_groupActors[(int)groupYarare].Count;

			//攻撃アクターの分だけループ
			for( int i = 0; i < cas; ++i ) {
				//攻撃アクター
				Actor actor0 = m_groupActors[(int)groupAttack][i];
				if( !actor0.Visibility ) continue;
				if( actor0.OsiaiGroup == null ) continue;
				if( actor0.Pause ) continue;
				if( actor0.ActiveAction == null || actor0.ActionControl == null ) continue;

				//握られているアクターの分だけループ
				for( int j = 0; j < cyr; ++j )
				{
					//握られているアクター
					Actor actor1 = m_groupActors[(int)groupYarare][j];
					if( !actor1.Visibility ) continue;
					if( actor1.OsiaiGroup == null ) continue;

					//攻撃、握られアクターが同じ時
					if( actor0 == actor1 ) continue;

					if( actor1.ActionControl == null ) continue;

					// Actors on different Z lanes never push each other.
					if( actor0.CurrentPosZ != actor1.CurrentPosZ ) continue;

					//当たり判定コリジョン
					Plane plane;
					ColiBase colA;
					ColiBase colB;
					float mtvSize;
					// Each actor is moved by half of the overlap, so an overlap of 2 moves each by
					// 1.
					if( actor0.Collision.hit_check( actor1.Collision, actor0.OsiaiGroup, actor1.OsiaiGroup, out plane, out colA, out colB, out mtvSize ) ) {
						//お互いコリジョンが当たった
						actor0.ActionControl.osiai( actor1, plane, elapsed, mtvSize * 0.5f );
						// The plane normal is flipped for the second actor so the two are pushed
						// in opposite directions.
						plane.Normal = -plane.Normal;
						actor1.ActionControl.osiai( actor0, plane, elapsed, mtvSize * 0.5f );
					}
				}
			}
		}

		//シーンアップデート
		public void update_scene( float elapsed )
		{
			//スコアエフェクト
			ScoreDisp.update( elapsed );

			//ダメージエフェクト
			DeadEffect.update( elapsed );

			//トラックエフェクト
			TrackEffect.update( elapsed, ActiveCamera );

			//プレイヤー落下ダメージ判定
			player_fall_dead();

			//それぞれのアクターの座標を調整
			for( int i = 0; i < Actors.Count; ++i )
			{
				//アクター取得
				Actor actor = Actors[i];
				
				//アクターアクションの更新
				if( actor.ActionControl != null ) actor.ActionControl.update_scene();

				//判定
				actor.Collision.update_actor_collision( actor.Matrix );

			}

			//各キャラクタの判定
			update_collide_actor(Actor.EGroup.Player, Actor.EGroup.Enemy );
			// Every actor's action and collision shapes are updated before these pair tests, so
			// the tests use this frame's matrices. The order is attacks (Player→Enemy,
			// Player→Object, Enemy→Player), then pushes, blocks and coins.
			update_collide_actor(Actor.EGroup.Player, Actor.EGroup.Object );
			update_collide_actor(Actor.EGroup.Enemy, Actor.EGroup.Player );
			update_osiai_actor(Actor.EGroup.Player, Actor.EGroup.Enemy, elapsed );
			update_osiai_actor(Actor.EGroup.Player, Actor.EGroup.Object, elapsed );
			update_osiai_actor(Actor.EGroup.Enemy, Actor.EGroup.Enemy, elapsed );
			update_missile( elapsed );
			update_coin( elapsed );

			// Events update last, in constructor order, so they see this frame's hits and deaths.
			foreach( SceneEvent sceneEvent in m_sceneEvents ) sceneEvent.update( elapsed );
		}

		//外部からのミサイルの発射
		public void add_missile( Actor owner, Vector3 pos, Vector3 vel, float radius, bool powerful, MissileBlock.CollisionType colType )
		{
			// The first free slot is reused through MissileBlock.create. If no slot is free, the
			// call has no effect.
			foreach( MissileBlock bl in m_missiles ) {
				if( bl.Exist ) continue;
				MissileBlock.create( owner, bl, pos, vel, radius, powerful, colType );
				break;
			}
		}
		//外部からのコインの発射
		public void add_coin( Actor owner, Vector3 pos, Vector3 vel, float radius, int value )
		{
			// The first free coin slot is reused through MissileCoin.create. If no slot is free,
			// the coin is not spawned.
			foreach( MissileCoin mc in m_coins ) {
				if( mc.Exist ) continue;
				MissileCoin.create( owner, mc, pos, vel, radius, value );
				break;
			}
		}
	}
}
