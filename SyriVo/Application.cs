/*
 * Holds the state shared by the game's screens and drives loading, stage setup, per-frame update
 * and drawing. Loading runs in steps: init builds the scene, fonts and editors; init_actors,
 * init_actors_boss and init_actors2 create actors into Scene.StoredActors and record an ActorKind
 * per name in s_kinds; init_actors_term then merges meshes and takes every actor out of play.
 * change_stage reads the current mode's stage file, moves the named stored actors into
 * Scene.Actors and gives each the table, control and AI of its kind. Per frame, update_scene
 * advances play and the hi-score, prev_draw_actor refreshes render matrices and draw_scene
 * renders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ActionGame;
using ActionGame.Editor;
using GameStateManagement;
using LaSys;
using LaSys.Composition;

namespace SyriVo
{
    /// <summary>
    /// The game state the screens share: the scene and its stored actors, the stage reached in
    /// each mode, records, settings and the draw passes of a frame. Arrays indexed by mode have
    /// one slot per StageMode; the per-stage ones are indexed by stage number (1..m_maxStage).
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// draw_scene checks only for None, which hides every actor; the other values are not
        /// branched on here.
        /// </summary>
        public enum EDispMode
        {
            None,
            Normal,
            Wire,
            AxisBone
        }

        /// <summary>
        /// One kind of stored actor; its actors are named prefix0, prefix1, ...
        /// </summary>
        class ActorKind
        {
            public Actor.EGroup m_group;
            public ActionTable m_table;
            /// <summary>
            /// A factory rather than an instance, so each change_stage gives a placed actor a new
            /// control object.
            /// </summary>
            public Func<ActionControl> m_control;
            /// <summary>
            /// May be null, in which case change_stage leaves the actor with no CharaAI; otherwise
            /// it is called with the placed actor.
            /// </summary>
            public Func<Actor, CharaAI> m_ai;
            public ActorKind(Actor.EGroup group, ActionTable table, Func<ActionControl> control, Func<Actor, CharaAI> ai)
            {
                m_group = group;
                m_table = table;
                m_control = control;
                m_ai = ai;
            }
        }

        /// <summary>
        /// Folder names of the stage files, by StageMode value.
        /// </summary>
        static readonly string[] s_modeName = { "tutorial", "easy", "normal", "hard", "extra", "vs", "gallery" };
        /// <summary>
        /// Number of stored actors per enemy kind and per multi-count object kind. A stage naming a
        /// fifth one, such as "boru4", has no stored actor, and change_stage skips a name for which
        /// get_stored_actor gives null.
        /// </summary>
        const int ENEMY_NUM = 4;
        /// <summary>
        /// Costumes 0 to 9 are the player's (10 to 13 the boss's).
        /// </summary>
        const int PLAYER_AVATAR_NUM = 10;
        /// <summary>
        /// Keyed by full actor name, such as "boru0" to "boru3". change_stage reads it with the
        /// indexer for every placed actor, so each stored actor a stage can name needs an entry
        /// here.
        /// </summary>
        static Dictionary<string, ActorKind> s_kinds = new Dictionary<string, ActorKind>();

        public static Game Game;
        public static Scene Scene;
        public static StorageComponent Storage;
        public static BloomComponent Bloom;
        public static ModelEditor ModelEditor;
        public static EditMode EditMode;
        public static StageMapEditor StageMapEditor;
        public static InstancedModel BlockRender;
        public static SpriteFont Font;
        public static SpriteFont EditParamFont;
        public static Sprite BeckyFaceIcon;
        public static SEnvStage PrevEnv;
        public static bool IsWakuBlockEnable;

        public static int VSModeStage;
        public static PlayerIndex VSModeBeckyPlayerID;
        public static PlayerIndex VSModeBossPlayerID;
        public static int WinCount;
        public static int LoseCount;
        public static int DrawCount;

        public static Stopwatch m_timeAttack = new Stopwatch();
        public static bool m_isKillerHint = true;
        public static bool m_isHeartHint = true;

        /// <summary>
        /// Stage count per mode, in the same StageMode order as s_modeName; for example, tutorial
        /// has 10 stages and easy has 8.
        /// </summary>
        public static int[] m_maxStage = { 10, 8, 8, 8, 8, 10, 10 };
        public static int[] m_currentStage = { 1, 1, 1, 1, 1, 1, 1 };
        public static int[] m_clearedStage = new int[(int)StageMode.Count];
        public static int[] m_hiScore = new int[(int)StageMode.Count];
        /// <summary>
        /// Static initializers run in text order, so these must stay below m_maxStage, which
        /// per_stage reads; above it, m_maxStage would still be null.
        /// </summary>
        public static float[][] m_bestTime = per_stage();
        public static float[][] m_clearTime = per_stage();
        /// <summary>
        /// No record yet reads 99:59:99, so any finished run beats it.
        /// </summary>
        public static float[] m_modeBestTime = { 5999.99f, 5999.99f, 5999.99f, 5999.99f, 5999.99f, 5999.99f, 5999.99f };
        /// <summary>
        /// One row per player costume (0 to 9), each sized to EditMode.EditItem.Max; filled in
        /// init_actors_term.
        /// </summary>
        public static float[][] m_editParams;

        public static IntObj m_dispMode = new IntObj((int)EDispMode.Normal);
        public static BoolObj m_postEffectEnable = new BoolObj(true);
        public static BoolObj m_saturateEffectEnable = new BoolObj(false);
        public static BoolObj m_refractionEffectEnable = new BoolObj(false);
        public static BoolObj m_bloomEffectEnable = new BoolObj(true);
        public static ColorObj m_saturateColor = new ColorObj();
        public static IntObj m_bloomEffectType = new IntObj(0);
        public static FloatObj m_bloomBloomPower = new FloatObj();
        public static FloatObj m_bloomBloomThreshold = new FloatObj();
        public static FloatObj m_bloomBlurAmount = new FloatObj();
        public static FloatObj m_bloomBloomIntensity = new FloatObj();
        public static FloatObj m_bloomBaseIntensity = new FloatObj();
        public static FloatObj m_bloomBloomSaturation = new FloatObj();
        public static FloatObj m_bloomBaseSaturation = new FloatObj();

        /// <summary>
        /// Gives each mode m_maxStage[i] + 1 slots so stage numbers 1..max index directly and slot
        /// 0 goes unused; easy, for example, gets 9 slots, 0 to 8.
        /// </summary>
        static float[][] per_stage()
        {
            float[][] table = new float[m_maxStage.Length][];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = new float[m_maxStage[i] + 1];
            }
            return table;
        }

        /// <summary>
        /// Forwards to Scene, so this and every mode-indexed property below need init to have
        /// created Scene first.
        /// </summary>
        public static StageMode StageMode
        {
            get { return Scene.StageMode; }
            set { Scene.StageMode = value; }
        }
        /// <summary>
        /// Reads and writes the slot of the mode in force, so setting StageMode switches which
        /// counter this and ClearedStage touch.
        /// </summary>
        public static int CurrentStage
        {
            get { return m_currentStage[(int)StageMode]; }
            set { m_currentStage[(int)StageMode] = value; }
        }
        public static int ClearedStage
        {
            get { return m_clearedStage[(int)StageMode]; }
            set { m_clearedStage[(int)StageMode] = value; }
        }
        public static int MAX_STAGE
        {
            get { return m_maxStage[(int)StageMode]; }
        }
        public static EDispMode DispMode
        {
            get { return (EDispMode)m_dispMode.Value; }
            set { m_dispMode.Value = (int)value; }
        }

        /// <summary>
        /// Game must be set before this runs, since BloomComponent is built from it. Scene.init is
        /// called only after its score display and effects are attached.
        /// </summary>
        public static void init(ContentManager content)
        {
            Scene = new Scene(content);
            Scene.ScoreDisp = new ScoreDisplay();
            Scene.DeadEffect = new DeadEffect();
            Scene.TrackEffect = new TrackEffect();
            Scene.init();
            // Marks every star present, so change_stage places the star on each stage until its
            // entry is set to false.
            for (int i = 0; i < Scene.StarExists.Length; i++)
            {
                Scene.StarExists[i] = true;
            }

            Font = content.Load<SpriteFont>("gamefont");
            EditParamFont = content.Load<SpriteFont>("editfont");
            Bloom = new BloomComponent(Game);
            ModelEditor = new ModelEditor(content);
            EditMode = new EditMode();
            EditMode.init();
            StageMapEditor = new StageMapEditor();

            m_editParams = new float[PLAYER_AVATAR_NUM][];
            for (int i = 0; i < m_editParams.Length; i++)
            {
                m_editParams[i] = new float[(int)EditMode.EditItem.Max];
            }
        }

        /// <summary>
        /// change_stage loads maps through Scene.StageMap, so this must run before any stage is
        /// entered.
        /// </summary>
        public static void init_stage_map(ContentManager content)
        {
            Scene.StageMap = new StageMapDrawable(content);
        }

        public static void init_model_effect()
        {
            // Loaded through LaGraphic.ContentManager rather than a passed ContentManager;
            // draw_scene uses it for the thrown blocks.
            BlockRender = LaGraphic.ContentManager.Load<InstancedModel>("Block");
        }

        /// <summary>
        /// The player and the enemies, stored hidden; change_stage places them.
        /// </summary>
        public static void init_actors(ContentManager content)
        {
            // The motion list is loaded before any action table below is created.
            Scene.MotionList = content.Load<LBXMotionList>("motion/motion_list");

            // The player uses shell 0 and the boss uses shell 1; the player owns costume 0 from
            // the start.
            Actor player = create_avatar_actor("actor0", 0, "char/girl", content);
            player.HaveAvatar[0] = true;
            Scene.PlayerActor = player;
            Scene.ActiveActor = player;
            // The player's kind has no AI factory, so change_stage leaves it without a CharaAI.
            s_kinds["actor0"] = new ActorKind(Actor.EGroup.Player, PlayerActionTable.create_action_table(content), () => new ActionControlPerson(), null);

            // Each of these tables is built once and shared by several kinds, so all those actors
            // hold the same ActionTable instance.
            ActionTable same = SameActionTable.create_action_table(content);
            ActionTable toge = TogeActionTable.create_action_table(content);
            // Only one "same" actor exists, named "same0".
            create_actors("same", 1, "char/same", content, new ActorKind(Actor.EGroup.Enemy, same, () => new ActionControlSame(), null));
            create_actors("boru", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, toge, () => new ActionControlBoru(), null));
            // dango, iwao and kiba are the enemy kinds that get an AI, built per placement around
            // the actor.
            create_actors("dango", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, same, () => new ActionControlDango(), a => new CharaAIDango(a)));
            create_actors("feito", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, FeitoActionTable.create_action_table(content), () => new ActionControlFeito(), null));
            create_actors("iwao", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, same, () => new ActionControlIwao(), a => new CharaAIIwao(a)));
            create_actors("jaki", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, JakiActionTable.create_action_table(content), () => new ActionControlJaki(), null));
            create_actors("kiba", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, same, () => new ActionControlKiba(), a => new CharaAIMosquito(a)));
            create_actors("tgee", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, TgeeActionTable.create_action_table(content), () => new ActionControlTgee(), null));
            create_actors("toge", ENEMY_NUM, "char/teki", content, new ActorKind(Actor.EGroup.Enemy, toge, () => new ActionControlToge(), null));
        }

        /// <summary>
        /// The boss wears costumes 10 to 13 (CostumeLoadScreen); its AI is set by GameplayScreen.
        /// </summary>
        public static void init_actors_boss(ContentManager content)
        {
            Actor boss = create_avatar_actor("boss0", 1, "char/boss", content);
            // The boss owns costumes 10 to 13 and starts in 10, the first of them.
            for (int i = 10; i < 14; i++)
            {
                boss.HaveAvatar[i] = true;
            }
            boss.AvatarID = 10;
            s_kinds["boss0"] = new ActorKind(Actor.EGroup.Enemy, BossActionTable.create_action_table(content), () => new ActionControlBoss(), null);
        }

        /// <summary>
        /// Items, gates and breakable objects: one key, gate and star, the rest several.
        /// </summary>
        public static void init_actors2(ContentManager content)
        {
            ActionTable table = TogeActionTable.create_action_table(content);
            // names and controls are parallel arrays: names[i] gets controls[i], so both must keep
            // the same order and length. pot, hako and rock all use ActionControlPot.
            string[] names = { "key", "tobira", "star", "heart", "redheart", "oneup", "takara", "skull", "dokuro", "pot", "hako", "rock" };
            Func<ActionControl>[] controls =
            {
                () => new ActionControlKey(), () => new ActionControlTobira(), () => new ActionControlStar(),
                () => new ActionControlHeart(), () => new ActionControlRedHeart(), () => new ActionControlOneUp(),
                () => new ActionControlTakara(), () => new ActionControlSkull(), () => new ActionControlDokuro(),
                () => new ActionControlPot(), () => new ActionControlPot(), () => new ActionControlPot()
            };
            for (int i = 0; i < names.Length; i++)
            {
                // Indices 0 to 2 (key, tobira, star) get a single actor each, named "key0",
                // "tobira0" and "star0"; every other name gets ENEMY_NUM.
                create_actors(names[i], i < 3 ? 1 : ENEMY_NUM, "model/gameobj", content, new ActorKind(Actor.EGroup.Object, table, controls[i], null));
            }
        }

        /// <summary>
        /// Runs on the main thread once the loader threads end: builds the drawn meshes and leaves
        /// every stored actor out of the scene.
        /// </summary>
        public static void init_actors_term()
        {
            foreach (Actor actor in Scene.StoredActors)
            {
                // The avatars' part models are loaded now: their windows, and those of the
                // shells, go under the avatar's part windows.
                if (actor.AvatarControl != null)
                {
                    actor.AvatarControl.create_interface();
                    actor.init_shell_editor();
                }
                // Every stored actor's attached models are merged into one mesh for its skeleton;
                // draw_scene renders that merged mesh.
                actor.AttachContext.merge_mesh(actor.Skeleton);
                // No actor is in play after loading; only change_stage puts actors into
                // Scene.Actors.
                actor.IsExist = false;
            }
            Scene.Actors.Clear();

            // The editor's sliders start on the player's avatar; every costume's saved edit
            // starts from those values.
            EditMode.init_edit_param(Scene.PlayerActor);
            // Each costume row is filled from the editor's current values, which init_edit_param
            // has just taken from the player.
            foreach (float[] values in m_editParams)
            {
                EditMode.store_edit_params(values);
            }
        }

        /// <summary>
        /// A person (player or boss): avatar skeleton and costume, and the human body that stands,
        /// walks and is pushed by the blocks' faces.
        /// </summary>
        static Actor create_avatar_actor(string name, int vramShellID, string folder, ContentManager content)
        {
            Actor actor = new Actor(name, Scene, vramShellID, -1, folder, "");
            // Only persons get the human collision type; create_actors leaves the type as Actor
            // sets it.
            actor.ColiType = Actor.CollisionType.HumanType;
            // The avatar skeleton is set before init_avater, and AvatarControl is used right after
            // it, so init_avater must leave it set.
            actor.Skeleton = SkeletonAvatar.create_skeleton();
            actor.init_avater(content);
            actor.AvatarControl.init_avatar_interface(content);
            actor.AvatarControl.load("default", false);
            actor.load_collision(content, folder + "/collision");
            actor.init_gimmick();
            // Only stored here; the caller adds the s_kinds entry for this name.
            Scene.StoredActors.Add(actor);
            return actor;
        }

        static void create_actors(string prefix, int count, string folder, ContentManager content, ActorKind kind)
        {
            for (int i = 0; i < count; i++)
            {
                // Names run prefix0 upward, such as "boru0" to "boru3" for a count of 4.
                Actor actor = new Actor(prefix + i, Scene, -1, -1, folder, "");
                actor.Skeleton = Skeleton.create_skeleton_proto_only();
                actor.load_collision(content, folder + "/collision");
                // Only gates get an extra model, "model/tobiraA", attached at creation.
                if (prefix == "tobira") actor.AttachContext.add_model(content, actor.Skeleton, "model/tobiraA");
                Scene.StoredActors.Add(actor);
                // Every actor of one call maps to the same ActorKind instance.
                s_kinds[actor.Name] = kind;
            }
        }

        /// <summary>
        /// Puts the boss back into the costume it holds, after a load or a return to the title.
        /// </summary>
        public static void reflesh_boss_costume()
        {
            Actor boss = Scene.get_stored_actor("boss0");
            // The costume is switched only if the boss owns the one in AvatarID; otherwise it is
            // left as is.
            if (boss.HaveAvatar[boss.AvatarID])
            {
                boss.change_avatar(boss.AvatarID);
            }
        }

        /// <summary>
        /// Builds the scene of a stage of the current mode from its file: the block map, then the
        /// stored actors it names, each placed as written and given a fresh control.
        /// </summary>
        public static void change_stage(int stage)
        {
            // s_modeName and the stage number also go to the map editor, so it works on the stage
            // being played.
            string mode = s_modeName[(int)StageMode];
            StageMapEditor.StageMode = mode;
            StageMapEditor.StageID = stage;

            // Every stored actor is hidden and the scene emptied first, so no actor from the
            // previous stage stays in play.
            foreach (Actor actor in Scene.StoredActors)
            {
                actor.IsExist = false;
            }
            Scene.Actors.Clear();

            // For mode easy and stage 3, the path is "Content/stage/easy/map0003.smp"; {1:0000}
            // pads the number to four digits.
            List<StageMapDrawable.ActorInfo> infos = Scene.StageMap.load(string.Format("Content/stage/{0}/map{1:0000}.smp", mode, stage));
            List<StageMapDrawable.ActorInfo> placed = new List<StageMapDrawable.ActorInfo>();
            foreach (StageMapDrawable.ActorInfo info in infos)
            {
                Actor actor = Scene.get_stored_actor(info.Name);
                // A name with no stored actor is skipped, as is the star on a stage whose
                // StarExists entry is false.
                if (actor == null || (info.Name.StartsWith("star") && !Scene.StarExists[stage]))
                {
                    continue;
                }
                actor.IsExist = true;
                Scene.Actors.Add(actor);
                placed.Add(info);
            }

            // Controls are started once every actor is in, since some look for others.
            foreach (StageMapDrawable.ActorInfo info in placed)
            {
                // Found in Scene.Actors by name, which the loop above filled with exactly the
                // placed entries.
                Actor actor = Scene.find_actor(info.Name);
                ActorKind kind = s_kinds[info.Name];
                actor.reset();
                actor.Scale = info.Scale;
                actor.Rot = info.Rot;
                actor.Position = info.Position;
                // Avatar actors (player and boss) keep the costume they wear; every other actor
                // takes the AvatarID written in the map.
                if (actor.AvatarControl == null)
                {
                    actor.AvatarID = info.AvatarID;
                }
                actor.Group = kind.m_group;
                // Clearing first leaves "Local", set from the kind, as the only table the actor
                // holds.
                actor.ActionTables.Clear();
                actor.ActionTables["Local"] = kind.m_table;
                actor.ActionControl = kind.m_control();
                actor.CharaAI = kind.m_ai == null ? null : kind.m_ai(actor);
                // The control is initialized only after the actor's group, table and CharaAI are
                // set.
                actor.ActionControl.init(actor);
                // The star's and the dokuro's AvatarID from the map are passed on to the scene
                // events for picking them up.
                if (actor.ActionControl is ActionControlStar)
                {
                    Scene.m_sceneEventGetStar.StageAvatar = actor.AvatarID;
                }
                if (actor.ActionControl is ActionControlDokuro)
                {
                    Scene.m_sceneEventGetDokuro.StageDokuro = actor.AvatarID;
                }
            }

            // A boss keeps the gate shut until it falls (ActionControlBoss opens it).
            if (!Scene.VSMode && Scene.find_actor("boss0") != null)
            {
                foreach (Actor actor in Scene.Actors)
                {
                    ActionControlTobira gate = actor.ActionControl as ActionControlTobira;
                    if (gate != null)
                    {
                        gate.IsLock = true;
                    }
                }
            }

            // Control and camera return to the player on every stage change.
            Scene.ActiveActor = Scene.PlayerActor;
            Scene.GameCamera.Target = Scene.PlayerActor;
            // The stage map's mesh is merged only after the whole map has loaded; the stage-start
            // event runs last, once the scene is unpaused.
            Scene.StageMap.merge_mesh();
            Scene.Pause = false;
            Scene.m_sceneEventStageStart.start();
        }

        /// <summary>
        /// One step of play: the actors' motion and movement, collisions and scene events, the
        /// cameras and the effects. The mode's hi-score follows the score.
        /// </summary>
        public static void update_scene(float elapsed, float elapsedEffect, float elapsedCamera)
        {
            // Iterates a copy, so Scene.Actors can change while the loop runs without breaking
            // enumeration. Each actor's patch thread is started and released before
            // Scene.update_scene runs.
            foreach (Actor actor in Scene.Actors.ToArray())
            {
                actor.start_patch_thread();
                actor.release_patch_update_wait();
            }
            // Play, camera and effects take separate elapsed times, so each can run at its own
            // rate.
            Scene.update_scene(elapsed);
            Scene.UpdateCamera(elapsedCamera);
            ParticleExecute.ModelEffectPlayer.update_particle(elapsedEffect, Scene);
            StageMapEditor.update();

            // Demo play never sets a record, and a score equal to the hi-score does not rewrite
            // it.
            if (!Scene.IsDemoPlay && Scene.SCORE > m_hiScore[(int)StageMode])
            {
                m_hiScore[(int)StageMode] = Scene.SCORE;
            }
        }

        public static void prev_draw_actor(float elapsed)
        {
            // Covers every actor in play, hidden ones included; Visibility is checked only in
            // draw_scene.
            foreach (Actor actor in Scene.Actors)
            {
                actor.update_for_render_matrix();
            }
        }

        /// <summary>
        /// The 3D scene seen from camera: sky, blocks, actors, thrown blocks and effects.
        /// </summary>
        public static void draw_scene(Camera camera, float elapsed)
        {
            // Draws the sky first, then the map, then the actors, then the thrown blocks, then the
            // particles.
            Scene.CubeMap.draw_cubemap(camera);
            Scene.StageMap.draw(camera);
            if (DispMode != EDispMode.None)
            {
                foreach (Actor actor in Scene.Actors)
                {
                    if (actor.Visibility)
                    {
                        actor.AttachContext.render_merge_mesh(camera, actor.Skeleton);
                    }
                }
            }
            // The instance list is emptied and refilled each frame from the blocks that still
            // exist.
            BlockRender.clear_inst_matrix();
            foreach (MissileBlock block in Scene.Missiles)
            {
                if (block.Exist)
                {
                    BoundingBox box = block.HitBox;
                    // Scales by the box size and moves to its centre. For Min (0,0,0) and Max
                    // (2,1,1), the scale is (2,1,1) and the translation is (1,0.5,0.5), so a model
                    // one unit wide and centred on its origin fills the box.
                    BlockRender.inst_matrix += Matrix.CreateScale(box.Max - box.Min) * Matrix.CreateTranslation((box.Min + box.Max) * 0.5f);
                }
            }
            BlockRender.DrawInstances(camera, false);
            ParticleExecute.ModelEffectPlayer.draw_particle(elapsed);
        }

        public static void draw_application(float elapsed)
        {
            // Draws from the scene's active camera.
            draw_scene(Scene.ActiveCamera, elapsed);
        }

        /// <summary>
        /// The editor overlay (windows and operation help), inside the caller's Begin/End.
        /// </summary>
        public static void draw_sprite(SpriteBatch batch)
        {
            // The windows are drawn only while Operation is visible; the operation help is drawn
            // either way.
            if (Operation.Visibility)
            {
                WindowSys.draw(Font, batch);
            }
            Operation.draw(Font, batch);
        }

        public static void draw_score(int score, SpriteBatch batch)
        {
            // Pads to eight digits, so 1234 becomes "SCORE 00001234".
            string text = "SCORE " + score.ToString("00000000");
            // Right-aligned 100 pixels from the back buffer's right edge. The text is drawn at
            // scale 1.5, so its measured width is multiplied by 1.5.
            Vector2 pos = new Vector2(LaGraphic.graphics_device_manager.PreferredBackBufferWidth - 100 - Font.MeasureString(text).X * 1.5f, 60);
            SpriteFontUtil.DrawStringBorder(batch, Font, text, pos, 1.5f, 1f);
        }

        /// <summary>
        /// The chaser's time left, large at the top centre, inside LaGraphic.SpriteBatch's
        /// Begin/End.
        /// </summary>
        public static void draw_time_attack(float leftTime)
        {
            // A negative time is clamped to zero, so -0.3 shows as "0.00".
            string text = Math.Max(0f, leftTime).ToString("0.00");
            // Centred horizontally using the text's width at the drawn scale of 2.
            Vector2 pos = new Vector2((LaGraphic.graphics_device_manager.PreferredBackBufferWidth - Font.MeasureString(text).X * 2f) / 2, 20);
            SpriteFontUtil.DrawStringBorder(LaGraphic.SpriteBatch, Font, text, pos, 2f, 1f);
        }

        /// <summary>
        /// A time in seconds (or points) drawn leftwards from pos, e.g. 61.234 as "61.23".
        /// </summary>
        public static void draw_time_number(float value, Vector2 pos, SpriteBatch batch, float scale = 1f)
        {
            // "0.##" drops trailing zeros, so 61.5 shows as "61.5" and 60 as "60".
            string text = value.ToString("0.##");
            // Subtracting the scaled width makes pos the right edge of the text.
            pos.X -= Font.MeasureString(text).X * 2f * scale;
            SpriteFontUtil.DrawStringBorder(batch, Font, text, pos, 2f * scale, 1f);
        }

        /// <summary>
        /// The lives icon shows the face of the costume worn.
        /// </summary>
        public static void make_becky_face_icon(int avatarID)
        {
            // For avatarID 3, the path is the player's folder followed by "/icon/avatar0003".
            string name = string.Format(Scene.PlayerActor.FolderName + "/icon/avatar{0:0000}", avatarID);
            BeckyFaceIcon = new Sprite(LaGraphic.ContentManager.Load<Texture2D>(name));
        }

        /// <summary>
        /// Shows or hides the hammer the actor holds.
        /// </summary>
        public static void has_weapon(Actor actor, bool has)
        {
            // Only the model at "hand/hammer00" is affected; an actor without it is left
            // unchanged.
            AtModel weapon = actor.AttachContext.find_model("hand/hammer00");
            if (weapon != null)
            {
                weapon.Visibility = has;
                // The mesh is merged again after the visibility change, since draw_scene renders
                // the merged mesh.
                actor.AttachContext.merge_mesh(actor.Skeleton);
            }
        }
    }
}
