using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using ActionGame;
using SyriVo;
using LaSys;
using LaSys.Device;
using LaSys.ModelEffect;
using LaSys.Composition;

namespace GameStateManagement
{
    /// <summary>
    /// 変身シーンを表現したGameScreenから派生したクラスです。
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region constructor
        private Sprite m_mouseCursor;
        private Sprite m_spWhite;

        /// <summary>
        /// Built and initialised in the constructor. Update feeds it the game time only on frames
        /// when the scene is not paused, while Draw bumps SampleFrames on every frame, paused or
        /// not.
        /// </summary>
        public FpsCounter fpsCounter;

        /// <summary>
        /// Sum of the speed-scaled elapsed time. Update adds to it before it checks Pause, so it
        /// keeps growing while paused. Draw uses it as the phase for the swinging VS hearts and the
        /// blinking DEMO sprite.
        /// </summary>
        float m_totalTime = 0f;

        /// <summary>
        /// The mode passed in is written to the shared Application right away, before LoadContent
        /// runs. LoadContent, Update, HandleInput and Draw all read the mode from
        /// Application.StageMode and never keep their own copy, so building a GameplayScreen
        /// changes the mode for the whole game.
        /// </summary>
        public GameplayScreen(StageMode stageMode)
	    {
            Application.StageMode = stageMode;

            // Screen transition lengths: 1.5 seconds to come on and 0.5 seconds to go off. While
            // the transition runs, Draw fades the back buffer toward black.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            fpsCounter = new FpsCounter();
            fpsCounter.Initialize();
	    }
        #endregion
        #region method
        /// <summary>
        /// テクスチャを設定する
        /// </summary>
        private void modify_texture(Actor actor, Texture2D texGround, Texture2D texGroundBump, SEnvStage envStage)
        {
            // LoadContent passes four stored-actor lookups straight in without checking them, so a
            // missing actor is simply skipped here.
            if (actor == null)
                return;

            // Walks every sort mesh of every merge group on the actor and overwrites its material
            // in place. merge_mesh then runs once per actor, after all meshes are changed, not
            // once per mesh.
            foreach (var merges in actor.AttachContext.MergeModel.MergeMeshes)
            {
                foreach (var merge in merges)
                {
                    if (merge.MeshList != null)
                    {
                        foreach (var sortmesh in merge.MeshList)
                        {
                            // When the stage entry carries no material, the actor's specular,
                            // specular power, shadow and bump values stay as they were. The two
                            // texture slots below are still replaced in either case.
                            if (envStage.m_material != null)
                            {
                                sortmesh.m_material.m_specular.Value = envStage.m_material.m_specular.Value;
                                sortmesh.m_material.m_specularPower.Value = envStage.m_material.m_specularPower.Value;
                                sortmesh.m_material.m_shadowFactor.Value = envStage.m_material.m_shadowFactor.Value;
                                sortmesh.m_material.m_bumpFactor.Value = envStage.m_material.m_bumpFactor.Value;
                            }
                            // A null or empty ground texture name clears the slot. Otherwise the
                            // texture that LoadContent loaded from that same name is assigned, so
                            // one texture object is shared by every mesh of all four actors.
                            if (String.IsNullOrEmpty(envStage.m_envTex.GroundTex))
                            {
                                sortmesh.m_material.m_tex2D = null;
                            }
                            else
                            {
                                sortmesh.m_material.m_tex2D = texGround;
                            }
                            // The bump slot follows the same rule as the ground texture, keyed on
                            // GroundBump and set from texGroundBump.
                            if (String.IsNullOrEmpty(envStage.m_envTex.GroundBump))
                            {
                                sortmesh.m_material.m_texBump = null;
                            }
                            else
                            {
                                sortmesh.m_material.m_texBump = texGroundBump;
                            }
                        }
                    }
                }
            }
            // Rebuilds the merged mesh from the skeleton after the material changes. Without this
            // call the edits above are made only on the per-mesh list.
            actor.AttachContext.merge_mesh(actor.Skeleton);
        }

        /// <summary>
        /// 環境テクスチャの指定番号
        /// </summary>
        private static SEnvTex TEX_PATERN_A = new SEnvTex("CubeCM11","s_pei01_1024", "s_pei01_1024_normal", "normal_block", "bgblock");
        /// <summary>
        /// Each SEnvTex bundles the content names that LoadContent reads through CubeMap,
        /// GroundTex, GroundBump, RengaTex and BgBlockTex. Several rows of m_envStage share one
        /// pattern object, so changing a pattern changes every stage that refers to it.
        /// </summary>
        private static SEnvTex TEX_PATERN_B = new SEnvTex("CubeCM17", "becky_jim_tex00", "becky_jim_tex00_normal", "normal_block2", "bgblock2");
        private static SEnvTex TEX_PATERN_C = new SEnvTex("CubeIwa4", "becky_jim_tex01", "becky_jim_tex01_normal", "normal_block3", "bgblock3");
        private static SEnvTex TEX_PATERN_D = new SEnvTex("CubeCM06", "becky_jim_tex02", "becky_jim_tex02_normal", "normal_block4", "bgblock4");
        private static SEnvTex TEX_PATERN_E = new SEnvTex("CubeCM08", "becky_jim_tex03", "becky_jim_tex03_normal", "normal_block5", "bgblock5");
        private static SEnvTex TEX_PATERN_F = new SEnvTex("CubeCM10", "becky_jim_tex04", "becky_jim_tex04_normal", "normal_block6", "bgblock6");
        private static SEnvTex TEX_PATERN_G = new SEnvTex("CubeCM15", "becky_jim_tex05", "becky_jim_tex05_normal", "normal_block7", "bgblock7");

        /// <summary>
        /// 環境テクスチャの設定
        /// </summary>
        private static MD_MaterialData GROUND_PATERN_A = new MD_MaterialData(ShaderType.Skin, 0,
            Vector3.One, Vector3.One, 1.0f, Vector3.One * 0.0f, 2000.0f,
            0.0f, 3.0f, 1f, 2, CullMode.CullCounterClockwiseFace);

        /// <summary>
        /// ステージエディットモードの奥行表示の座標
        /// </summary>
        private static Vector2 s_mapEditDepthPos = new Vector2(750.0f, 150.0f);

        /// <summary>
        /// 左下隅のFPS表示の座標
        /// </summary>
        private static Vector2 s_fpsPos = new Vector2(650.0f, 80.0f);

        /// <summary>
        /// ステージエリアのアニメイベントで移動した時に使用する一時的なレンダリングリージョン
        /// </summary>
        private RenderRegion m_renderRegion = new RenderRegion();

        /// <summary>
        /// 蜃気楼エフェクトで使用する一時的なレンダリングリージョン
        /// </summary>
        private RenderRegion m_refractionRR = new RenderRegion();

        /// <summary>
        /// モデルエフェクトが使うランダム発生器
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// ステージ作成で表示する座標
        /// </summary>
        private static Vector2 s_stageNumPos = new Vector2(750.0f, 50.0f);

        /// <summary>
        /// デバグ情報の表示をする
        /// </summary>
        private bool m_debugDisp = true;

        /// <summary>
        /// ギャラリーにする時の座標
        /// </summary>
        private Vector3 m_galleryPos = Vector3.Zero;

        /// <summary>
        /// One hint text per stage, read only in Free mode and indexed by Application.CurrentStage.
        /// Entry 0 is empty because play stages start at 1. A stage whose message and picture are
        /// both non-empty shows the picture box; otherwise a text-only box is built.
        /// </summary>
        string[] hintMessage = new string[]
        {
            "", "HINT!\nA : Jump", "HINT!\nX : Break block", "HINT!\nA : Attack", "HINT!\n↓+X : Kick block",
            "HINT!\nJump again in mid-air.","HINT!\nAfter attack it, X button keeps being pushed, and released." ,"HINT!","HINT!\n↓: Crouch","HINT!","HINT/AIR_ATTACK"
        };

        /// <summary>
        /// Picture names sit at the same index as hintMessage. They become content paths through
        /// get_hint_picture, which adds a language folder, so "hint2" turns into "HINT/en/hint2"
        /// outside a Japanese culture.
        /// </summary>
        string[] hintPicture = new string[]
        {
            "", "hint1", "hint2", "hint3", "hint4","hint5","hint6","hint7","hint8","hint9","hint10"
        };

        /// <summary>
        /// Seconds of unpaused play before the stage's hint opens; -1 turns the time trigger off.
        /// For example stage 3 has 0.1 and no position trigger, so its hint opens almost as soon as
        /// hints are checked. Stage 7 waits one second.
        /// </summary>
        float[] hintTiming = new float[]
        {
            -1, 1, -1, 0.1f, -1, 0.1f ,0.1f,1f,0.1f,1f,-1
        };

        /// <summary>
        /// Block column that opens the stage's hint when the player stands in it; -1 turns the
        /// position trigger off. For example stage 2 has timing -1 and column 10, so only reaching
        /// column 10 shows it. Stage 10 fires at column 3.
        /// </summary>
        int[] hintPosX = new int[]
        {
            -1, -1, 10, -1, 6 ,-1 ,-1,-1,-1,-1,3
        };

        /// <summary>
        /// Pad index (cast to PlayerIndex when used) that joined each side on the VS selection
        /// screen, or -1 when no pad has joined. The Becky side drives m_myActor and the Boss side
        /// drives m_targetActor. When both sides are ready, the values are copied into
        /// Application.VSModeBeckyPlayerID and VSModeBossPlayerID.
        /// </summary>
        private int m_BeckyPlayerIndex = -1;
        private int m_BossPlayerIndex = -1;
        /// <summary>
        /// Ready flags on the selection screen. A sets a flag and B clears it, and the stage loads
        /// on the frame both are true. Draw also keeps the selection overlay visible while both are
        /// true.
        /// </summary>
        private bool m_BeckyReady = false;
        private bool m_BossReady = false;

        /// <summary>
        /// Selection-screen sprites. LoadContent creates them only at stage 0 of VS battle (local
        /// two-pad path) or of the gallery. The gallery draw path uses m_spBack and m_spDone.
        /// </summary>
        private Sprite m_spCharaSelect;
        private Sprite m_spPress;
        private Sprite m_spToJoin;
        private Sprite m_spReady;
        private Sprite m_spBack;
        private Sprite m_spDone;
        private Sprite m_spReadyDecide;
        private Sprite m_spCostumeChange;
        /// <summary>
        /// Button icons at 40 pixels, placed next to the join and ready labels.
        /// </summary>
        private Sprite m_spButtonA40;
        private Sprite m_spButtonX40;

        /// <summary>
        /// Digit sprites: index 0 to 9 hold the digits for the matching value of n % 10, and index
        /// 10 is the extra glyph drawn in front of every lives and coin count.
        /// </summary>
        private Sprite[] m_spBeckyNum;

        /// <summary>
        /// Gold and silver coin icons drawn beside CoinNumG and CoinNumS in the HUD.
        /// </summary>
        private Sprite m_spCoinMarkG;
        private Sprite m_spCoinMarkS;

        /// <summary>
        /// 再生するメインBGMのキューデータ
        /// </summary>
        private SoundEffectInstance m_cueBGM;

        /// <summary>
        /// One-shot hint switches. Each is cleared when its box opens, so it shows at most once per
        /// load. m_timeHint counts unpaused seconds toward hintTiming. The killer and heart
        /// switches are also cleared on Application, which carries that choice to later stages in
        /// modes other than Free.
        /// </summary>
        private bool m_isHint;
        private float m_timeHint;
        private bool m_isKillerHint;
        private bool m_isHeartHint;
        private bool m_isCostumeHint;
        private bool m_isAddStageHint;

        /// <summary>
        /// Created only in demo play. Draw blinks it over the screen while the replay runs.
        /// </summary>
        private Sprite m_spDEMO;

        /// <summary>
        /// When non-null, the VS setup picks actors by host role, not by the saved pad IDs: the
        /// host drives actor0 and the guest drives boss0.
        /// </summary>
        private NetworkSession m_networkSession;
        private PacketWriter m_packetWriter = new PacketWriter();
        private PacketReader m_packetReader = new PacketReader();

        /// <summary>
        /// Loaded in LoadContent, then applied in Draw as full-screen sprite passes over the render
        /// region texture.
        /// </summary>
        private Effect m_desaturateEffect;
        private Effect m_refractionEffect;

        /// <summary>
        /// m_myActor is the locally controlled actor. Demo replay input, face icons, gallery drift
        /// and costume changes all act on it. m_targetActor is the VS opponent. m_winActor is
        /// filled by the gate event or by vs_end; null means a normal miss or a VS draw.
        /// </summary>
        private Actor m_myActor;
        private Actor m_targetActor;
        private Actor m_winActor;

        /// <summary>
        /// ペナルティ発生
        /// </summary>
        private bool m_raiseThroughGate = false;

        /// <summary>
        /// ミス発生
        /// </summary>
        private bool m_raiseDead = false;

        /// <summary>
        /// シーン開始する(カウントを開始する)
        /// </summary>
        private bool m_isSceneStart;

        /// <summary>
        /// シーン終了した(メニューを保留する)
        /// </summary>
        private bool m_isSceneEnd;
        #endregion
        #region subclass_table
        /// <summary>
        /// 色、環境テクスチャ、背景テクスチャを一つにした方がわかりやすいので作成した
        /// </summary>
        SEnvStage[][] m_envStage =
            new SEnvStage[][]{
                new SEnvStage[]{//StageMode.Free
                    null,

                    new SEnvStage(new Color(120,127,128,53), TEX_PATERN_A, 0, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(120,127,128,53), TEX_PATERN_A, 72, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(120,127,128,53), TEX_PATERN_A, 144, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(120,127,128,53), TEX_PATERN_A, 216, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(120,127,128,53), TEX_PATERN_A, 288, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),

                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 0, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 72, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 144, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 216, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 288, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                },

                new SEnvStage[]{//StageMode.NewGame

                    //ステージ指定番号が１～４のステージ値を使う
                    null,

                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 90, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 180, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 270, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),

                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 90, GROUND_PATERN_A, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 180, GROUND_PATERN_A, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 270, GROUND_PATERN_A, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),

                },

                new SEnvStage[]{//StageMode.ChallengeMode

                    //ステージ指定番号が１～４のステージ値を使う
                    null,

                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f,0.5f,1)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 90, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f,0.5f,1)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 180, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f,0.5f,1.0f)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 270, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f, 0.5f, 1.0f)),

                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 90, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 180, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 270, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),

                },

                new SEnvStage[]{//StageMode.ShortApChallenge

                    //ステージ指定番号が１～４のステージ値を使う
                    null,

                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 0, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 180, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 270, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),

                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 0, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f, 2, 0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 270, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f, 2, 0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 180, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f, 2, 0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f, 2, 0.7f,0.5f,0.8f)),

                },

                new SEnvStage[]{//StageMode.EditNum

                    //ステージ指定番号が１～４のステージ値を使う
                    null,

                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, GROUND_PATERN_A, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 0, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f, 0.5f, 1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, GROUND_PATERN_A, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, GROUND_PATERN_A, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),


                },

                new SEnvStage[]{//StageMode.VSBattle

                    //自動的に作られるのでこのステージ値は何番目も一緒
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, null, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, null, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 0, null, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 0, null, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 0, null, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f, 0.5f, 1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, null, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, null, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, null, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, null, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, null, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, null, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),

                },

                new SEnvStage[]{//StageMode.Gallery

                    //0の場合はギャラリー画面
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, null, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(144,137,127,59), TEX_PATERN_A, 0, null, new BloomSettings(1f, 1f, 0, 0, 1, 1, 1)),
                    new SEnvStage(new Color(118,109,100,59), TEX_PATERN_B, 0, null, new BloomSettings(1, 0.5f, 5, 1, 1, 1, 1)),
                    new SEnvStage(new Color(134,127,120,52), TEX_PATERN_C, 0, null, new BloomSettings(1f, 0.8f, 2.8f, 1.6f, 1, 1, 1)),
                    new SEnvStage(new Color(112,117,115,70), TEX_PATERN_D, 0, null, new BloomSettings(1f, 0.7f, 4.8f, 3f, 0.8f, 0.5f, 1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, null, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(117,122,131,52), TEX_PATERN_E, 0, null, new BloomSettings(1f, 0.7f, 7.6f,1.5f,0.9f,0.5f,1)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, null, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(107,107,107,55), TEX_PATERN_F, 90, null, new BloomSettings(1, 0.5f, 2.5f,1.25f,1,0.8f,0.7f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, null, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),
                    new SEnvStage(new Color(93,114,136,52), TEX_PATERN_G, 90, null, new BloomSettings(1, 0.5f, 5.1f,2,0.7f,0.5f,0.8f)),

                },


        };//StageMode



        #endregion
        #region attribute
        /// <summary>
        /// Set-up order matters here. The environment look and audio come first, then the scene
        /// reset and change_stage. Only after that are actors looked up by name, because the
        /// lookups need the stage that change_stage just built. Ground textures, shaders and heart
        /// models come last.
        /// </summary>
        public override void LoadContent()
        {
            // Cleared on every load. Update sets it true only when the gate event ends.
            Application.Scene.IsSceneEnd = false;

            m_mouseCursor = new Sprite("MouseCursor");

            m_spWhite = new Sprite("White");

            // Sprites for the best-time record and the time bonus panel. Draw shows the panel once
            // m_timeBonusMessage has been filled.
            m_spStageRecord = new Sprite("StageRecord");
            m_spTB_GAME_TIME = new Sprite("GAME_TIME");
            m_spTB_TIME_BONUS = new Sprite("TIME_BONUS");
            m_spTB_SEC = new Sprite("SEC");
            m_spTB_PTS = new Sprite("PTS");

            // Resets the game clock's elapsed time, so the time spent loading this screen is not
            // counted in the first Update.
            ScreenManager.Game.ResetElapsedTime();

            // The first index is the StageMode value and the second the stage number, so each
            // mode's row needs an entry for every stage that can be loaded; index 0 is null in the
            // play modes.
            SEnvStage envStage = m_envStage[(int)Application.StageMode][Application.CurrentStage];

            // Gallery reuses the last stage look it was entered from, and falls back to its own
            // table entry only when none was stored.
            if (Application.StageMode == StageMode.Gallery)
            {
                // PrevEnv is still null only if the gallery is entered before any other stage has
                // been loaded. In that case the gallery's own table entry becomes the remembered
                // look.
                if (Application.PrevEnv == null)
                    Application.PrevEnv = envStage;
                envStage = Application.PrevEnv;
            }
            else Application.PrevEnv = envStage;

            // The cube map is turned by the per-stage angle in degrees and scaled by 20.
            Matrix cubemapMat = Matrix.CreateRotationY(envStage.m_cubeRot * LaGraphic.Deg2Rad);
            // Scale is applied after the Y rotation is built, so the cube map's orientation is
            // kept and only its size changes.
            MatrixUtil.set_scale(ref cubemapMat, 20.0f);
            Application.Scene.CubeMap.Matrix = cubemapMat;
            // Alpha 0 for the cube map object. The cube texture itself is handed to the attach
            // effect a few lines below.
            Application.Scene.CubeMap.Alpha = 0;
            // This colour is the tint that Draw applies when it draws the scene through the
            // desaturate pass.
            Application.m_saturateColor.Value = envStage.m_col;

            // The same bloom values go both into Bloom.Settings and into each individual bloom
            // parameter, so both readers start from the stage's values.
            Application.Bloom.Settings = envStage.m_bloom;
            Application.m_bloomBloomPower.Value = envStage.m_bloom.BloomPower;
            Application.m_bloomBloomThreshold.Value = envStage.m_bloom.BloomThreshold;
            Application.m_bloomBlurAmount.Value = envStage.m_bloom.BlurAmount;
            Application.m_bloomBloomIntensity.Value = envStage.m_bloom.BloomIntensity;
            Application.m_bloomBaseIntensity.Value = envStage.m_bloom.BaseIntensity;
            Application.m_bloomBloomSaturation.Value = envStage.m_bloom.BloomSaturation;
            Application.m_bloomBaseSaturation.Value = envStage.m_bloom.BaseSaturation;

            //ステージ上画像
            LaGraphic.ContentManagerBGCubemap.Unload();

            // The background content manager was just unloaded, so the cube map, ground, tile and
            // block textures of the previous stage are dropped. This stage's set is then loaded
            // through the same manager.
            var effect = LaGraphic.attach_effect;
            effect.Parameters[LaGraphic.attach_param_id.CubeTex].SetValue(LaGraphic.ContentManagerBGCubemap.Load<TextureCube>(envStage.m_envTex.CubeMap));

            if (Application.Scene.IsDemoPlay)
            {
                // Demo play turns every hint off so no message box pauses the replay.
                m_isHint = false;
                m_isKillerHint = false;
                m_isHeartHint = false;
                m_isAddStageHint = false;
                m_isCostumeHint = false;
                // A fixed seed makes the demo replay repeat the same random sequence every time.
                LaGraphic.Random = new Random(0);
                // Music and effect volume are muted during demo play, while the general sound
                // volume stays at 0.7.
                ActionGame.GameSound.SoundManager.BGMVolume = 0f;
                ActionGame.GameSound.SoundManager.SoundVolume = 0.7f;
                ActionGame.GameSound.SoundManager.EffectVolume = 0f;
            }
            else
            {
                ActionGame.GameSound.SoundManager.SoundVolume = 0.7f;
                ActionGame.GameSound.SoundManager.BGMVolume = 0.7f;

                // Free mode always turns the hints back on. Other single-player modes copy the
                // killer and heart flags from Application, so once those hints have been seen they
                // stay off for later stages. m_isHint stays false outside Free because nothing
                // else sets it.
                switch (Application.StageMode)
                {
                    case StageMode.Free:
                        m_isHint = true;
                        m_timeHint = 0;
                        m_isKillerHint = true;
                        m_isHeartHint = true;
                        m_isAddStageHint = true;
                        // The costume-change hint is only armed on Free stage 4.
                        if (Application.CurrentStage == 4)
                        {
                            m_isCostumeHint = true;
                        }
                        break;
                    case StageMode.VSBattle:
                    case StageMode.Gallery:
                        // A positive VSModeStage means players still have to pick characters, so
                        // stage 0 (the selection screen) is loaded first.
                        if (Application.VSModeStage > 0)
                            Application.CurrentStage = 0;
                        break;
                    default:
                        m_isKillerHint = Application.m_isKillerHint;
                        m_isHeartHint = Application.m_isHeartHint;
                        break;
                }
                
            }

            // The flare renderer is built once per load. Draw passes it a screen position and
            // power for every actor whose FlarePower is above 0.
            m_flareDraw = new FlareDraw();
            m_flareDraw.LoadContent();
            m_flareDraw.init_sprite();

            // This first VSMode value is already set while reset_scene and change_stage run below.
            // The per-mode switch further down assigns it again, and sets it to false for the
            // gallery.
            switch (Application.StageMode)
            {
                case StageMode.VSBattle:
                case StageMode.Gallery:
                    Application.Scene.VSMode = true;
                    break;
                default:
                    Application.Scene.VSMode = false;
                    break;
            }

            //視点カメラを使うか否か
            Application.Scene.GameCamera.reset();

            // Only the gallery disables IsWakuBlockEnable.
            bool viewCamera = true;
            if (Application.StageMode == StageMode.Gallery)
                viewCamera = false;

            Application.IsWakuBlockEnable = viewCamera;
            // Clears model effects left from the previous stage and puts scene, camera and effect
            // speed back to 1, so a slow-motion or stopped state does not carry over.
            ActionGame.ParticleExecute.ModelEffectPlayer.clear();
            // 同期
            Application.Scene.SceneSpeed = 1.0f;
            Application.Scene.CameraSpeed = 1.0f;
            Application.Scene.EffectSpeed = 1.0f;

            // The scene is reset before change_stage loads the stage at CurrentStage. The map
            // editor is told about the change afterwards so it sees the new stage.
            Application.Scene.reset_scene();
            Application.change_stage(Application.CurrentStage);

            // ステージエディタの更新
            Application.StageMapEditor.change_stage();

            // The gallery plays bgm_05 and every other mode plays bgm_11. The returned instance is
            // kept so pausing, resuming and ExitScreen can control it.
            if (Application.StageMode == StageMode.Gallery)
                m_cueBGM = ActionGame.GameSound.Play(SoundTrack.bgm_05);
            else
                m_cueBGM = ActionGame.GameSound.Play(SoundTrack.bgm_11);


            // 対戦モードの場合異なるアバター２人が
            // ビヘイビアツリーでアクティブに立ち回る。
            switch (Application.StageMode)
            {
                case StageMode.VSBattle:

                    // The list is cleared first so a reload never keeps actors from the previous
                    // load.
                    Application.Scene.VSModeActors.Clear();
                    Actor actorActive = Application.Scene.find_actor("actor0");
                    Actor actorTarget = Application.Scene.find_actor("boss0");
                    // The two-actor set-up runs only when both actor0 and boss0 exist in the
                    // loaded stage.
                    if (actorActive != null && actorTarget != null)
                    {
                        // Over a network session, the host drives actor0 and the guest drives
                        // boss0, each with pad One; the other actor gets no local pad.
                        if (m_networkSession != null)
                        {
                            if (m_networkSession.IsHost)
                            {
                                m_myActor = actorActive;
                                m_myActor.GamePad = GamePadControlList.get_game_pad(PlayerIndex.One);
                                m_myActor.Visibility = true;

                                m_targetActor = actorTarget;
                                m_targetActor.GamePad = null;
                                m_targetActor.Visibility = true;
                            }
                            else
                            { 
                                // On the guest, the roles are swapped: boss0 is driven locally and
                                // actor0 becomes the remote target.
                                m_myActor = actorTarget;
                                m_myActor.GamePad = GamePadControlList.get_game_pad(PlayerIndex.One);

                                m_targetActor = actorActive;
                                m_targetActor.GamePad = null;
                                m_targetActor.Visibility = true;
                            }
                        }
                        else
                        {

                            // Local two-pad play: each actor gets the pad saved from the selection
                            // screen, loses its AI, and gets a fresh "Local" action table and an
                            // ActionControlVS. Only this branch fills VSModeActors, so the Kamae
                            // loop, the heart loops and vs_end work on these two actors.
                            m_myActor = actorActive;
                            m_myActor.GamePad = GamePadControlList.get_game_pad(Application.VSModeBeckyPlayerID);
                            m_myActor.Visibility = true;
                            m_myActor.CharaAI = null;
                            m_myActor.ActionTables["Local"] = PlayerActionTable.create_action_table(LaGraphic.ContentManager);
                            m_myActor.ActionControl = new ActionControlVS();
                            m_myActor.ActionControl.init(m_myActor);

                            m_targetActor = actorTarget;
                            m_targetActor.GamePad = GamePadControlList.get_game_pad(Application.VSModeBossPlayerID);
                            m_targetActor.Visibility = true;
                            m_targetActor.CharaAI = null;
                            m_targetActor.ActionTables["Local"] = PlayerActionTable.create_action_table(LaGraphic.ContentManager);
                            m_targetActor.ActionControl = new ActionControlVS();
                            m_targetActor.ActionControl.init(m_targetActor);
                            Application.Scene.VSModeActors.Add(m_myActor);
                            Application.Scene.VSModeActors.Add(m_targetActor);

                            //最初の画面ではCPUキャラを止める
                            if (Application.CurrentStage == 0)
                            {
                                // On the selection screen both actors lose their pads and the
                                // first is turned to face the same way as the second, so neither
                                // moves until the match starts.
                                m_myActor.GamePad = null;
                                m_myActor.Rot = m_targetActor.Rot;
                                (m_myActor.ActionControl as ActionControlVS).TurnDir = (m_targetActor.ActionControl as ActionControlVS).TurnDir;
                                m_targetActor.GamePad = null;

                                //影の顔を消す
                                Actor sameActor = Application.Scene.find_actor("same0");
                                if (sameActor != null) sameActor.modify_exist(false);

                                m_spCharaSelect = new Sprite("CharaSelect");
                                m_spPress = new Sprite("Press");
                                m_spToJoin = new Sprite("toJoin");
                                m_spReady = new Sprite("Ready");
                                m_spBack = new Sprite("Back");
                                m_spDone = new Sprite("Done");
                                m_spReadyDecide = new Sprite("ReadyDecide");
                                m_spCostumeChange = new Sprite("CostumeChange");
                                m_spButtonA40 = new Sprite("ButtonA40");
                                m_spButtonX40 = new Sprite("ButtonX40");
                            }
                        }
                    }
                    else if (actorActive != null)
                    {
                        actorActive.GamePad = GamePadControlList.get_game_pad(PlayerIndex.One);
                        m_myActor = actorActive;
                        m_myActor.Visibility = true;
                    }
                    Application.has_weapon(m_myActor, true);
                    foreach (Actor actor in Application.Scene.VSModeActors)
                    {
                        // Each VS actor is switched to the Kamae action and given one info update
                        // at a 1/60 second step before its motion is advanced.
                        actor.shift(actor.get_action("Kamae"));
                        actor.update_info(Application.Scene.GameCamera, 1 / 60.0f, true);
                        // Input is disabled while the motion is stepped 30 times so both fighters
                        // start already settled in the Kamae pose.
                        actor.IsInputEnable = false;
                        for (int i = 0; i < 30; i++)
                        {
                            actor.update_motion(true);
                        }
                        actor.IsInputEnable = true;
                    }
                    Application.Scene.m_activeCameraID.Value = 7;
                    Application.Scene.DeadEventEnable = false;
                    Application.Scene.VSMode = true;
                    // This assumes VSModeActors holds two actors, which happens only in the local
                    // two-pad branch.
                    for (int i = 0; i < 2; i++)
                    {
                        // Two HP make one heart: 5 HP gives hearts 0 and 1 full, heart 2 at half
                        // size and the rest empty. The arrays hold 12 hearts, so only HP up to 24
                        // is shown.
                        int heart = Application.Scene.VSModeActors[i].HP / 2;
                        bool halfHeart = (Application.Scene.VSModeActors[i].HP % 2 == 1);
                        // For example HP 7 gives heart = 3 and halfHeart = true, so slots 0 to 2
                        // start at 1.0, slot 3 at 0.5 and the rest at 0. Draw later eases these
                        // values instead of snapping them.
                        for (int j = 0; j < m_hpScaling[i].Length; j++)
                        {
                            if (j < heart)
                            {
                                m_hpScaling[i][j] = 1.0f;
                            }
                            else if (j == heart && halfHeart != false)
                            {
                                m_hpScaling[i][j] = 0.5f;
                            }
                            else
                                m_hpScaling[i][j] = 0.0f;
                        }
                    }

                    //確定演出などで使う
                    m_vsFace = new Sprite[2];

                    if (m_myActor != null)
                    {
                        // The icon path is the actor's folder, then "/icon/avatar", then AvatarID
                        // padded to four digits; AvatarID 3 loads ".../icon/avatar0003".
                        // HandleInput reloads the same path when a trigger changes the costume.
                        string texFace = String.Format(m_myActor.FolderName + "/icon/avatar{0:0000}", m_myActor.AvatarID);
                        m_vsFace[0] = new Sprite(LaGraphic.ContentManager.Load<Texture2D>(texFace));
                        m_vsFace[0].set_scale(1f, 1f);
                    }
                    else
                    {
                        // With no actor available, a fixed tile is used, drawn at half scale where
                        // the avatar icons use full scale.
                        m_vsFace[0] = new Sprite("VSBecky");
                        m_vsFace[0].set_scale(0.5f, 0.5f);//ベッキー用のタイル
                    }

                    // The first face sits near the left edge at x 68 and the second near the right
                    // edge at x 1148, both at y 32.
                    m_vsFace[0].set_pos(68, 32);

                    if (m_targetActor != null)
                    {
                        string texFace = String.Format(m_targetActor.FolderName + "/icon/avatar{0:0000}", m_targetActor.AvatarID);
                        m_vsFace[1] = new Sprite(LaGraphic.ContentManager.Load<Texture2D>(texFace));
                        m_vsFace[1].set_scale(1f, 1f);
                    }
                    else
                    {
                        m_vsFace[1] = new Sprite("VSBoss");//ボス用のタイル
                        m_vsFace[1].set_scale(0.5f, 0.5f);
                    }

                    m_vsFace[1].set_pos(1148, 32);

                    //勝ち演出とカウント
                    m_vsWon = new Sprite[2];
                    m_vsWon[0] = new Sprite("BeckyWon");
                    // Both win banners are centred horizontally at half the back buffer width, 200
                    // pixels down. Update hands the winner's banner to PauseMenuScreen when a
                    // match ends.
                    m_vsWon[0].set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.5f, 200);
                    m_vsWon[0].set_scale(1.5f, 1.5f);
                    m_vsWon[1] = new Sprite("BossWon");
                    m_vsWon[1].set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth * 0.5f, 200);
                    m_vsWon[1].set_scale(1.5f, 1.5f);

                    m_vsCount = new string[2];
                    // Built once from the running totals at load. A result counted by vs_end
                    // during this match shows only after the next load.
                    m_vsCount[0] = "WIN:" + Application.WinCount + " LOSE:" + Application.LoseCount + " DRAW:" + Application.DrawCount;
                    // The second player's line swaps win and lose, since the counts are kept from
                    // the first player's side.
                    m_vsCount[1] = "WIN:" + Application.LoseCount + " LOSE:" + Application.WinCount + " DRAW:" + Application.DrawCount;

                    break;
                case StageMode.Gallery:

                    // The gallery shows only actor0. Its pad comes from ControllingPlayer, its AI
                    // is removed, and it gets the same "Local" table and ActionControlVS as a VS
                    // fighter, with TurnDir 0.
                    Application.Scene.VSModeActors.Clear();
                    m_myActor = Application.Scene.find_actor("actor0");
                    if (m_myActor != null)
                    {
                        m_myActor.GamePad = GamePadControlList.get_game_pad((PlayerIndex)ControllingPlayer);
                        m_myActor.Visibility = true;
                        m_myActor.CharaAI = null;
                        m_myActor.ActionTables["Local"] = PlayerActionTable.create_action_table(LaGraphic.ContentManager);
                        m_myActor.ActionControl = new ActionControlVS();
                        m_myActor.ActionControl.init(m_myActor);
                        (m_myActor.ActionControl as ActionControlVS).TurnDir = 0;
                        // In edit mode the actor holds EditStand and the left stick is kept away
                        // from the view camera; otherwise it plays Enbu and the left stick steers
                        // the camera.
                        if (Application.Scene.IsEditMode)
                        {
                            m_myActor.shift(m_myActor.get_action("EditStand"));
                            Application.Scene.ViewCamera.LeftStickUsing = false;
                        }
                        else
                        {
                            m_myActor.shift(m_myActor.get_action("Enbu"));
                            Application.Scene.ViewCamera.LeftStickUsing = true;
                        }
                            
                        // Starts at 150 on Y, in the same units in which Update later turns it by
                        // 5 per second.
                        m_myActor.Rot = Vector3.Up * 150;
                        m_myActor.IsInputEnable = false;
                        // Weapons are hidden in the gallery. The trigger costume handlers pass the
                        // same false for StageMode.Gallery.
                        Application.has_weapon(m_myActor, false);

                        Application.Scene.ViewCamera.StageBBox = Application.Scene.StageMap.BBox; 
                        // The start position is stored so Update can pull the actor back toward it
                        // every frame outside edit mode.
                        m_galleryPos = m_myActor.Position;

                        Application.Scene.VSModeActors.Add(m_myActor);
                        
                        //最初の画面ではCPUキャラを止める
                        if (Application.CurrentStage == 0)
                        {
                            m_myActor.GamePad = null;

                            //影の顔を消す
                            Actor sameActor = Application.Scene.find_actor("same0");
                            if (sameActor != null) sameActor.modify_exist(false);

                            m_spCharaSelect = new Sprite("CharaSelect");
                            m_spPress = new Sprite("Press");
                            m_spToJoin = new Sprite("toJoin");
                            m_spReady = new Sprite("Ready");
                            m_spBack = new Sprite("Back");
                            m_spDone = new Sprite("Done");
                            m_spReadyDecide = new Sprite("ReadyDecide");
                            m_spCostumeChange = new Sprite("CostumeChange");
                            m_spButtonA40 = new Sprite("ButtonA40");
                            m_spButtonX40 = new Sprite("ButtonX40");
                        }
                    }
                    Application.Scene.m_activeCameraID.Value = 9;
                    Application.Scene.DeadEventEnable = false;
                    Application.Scene.VSMode = false;

                    // The view camera follows the gallery actor and listens to the controlling
                    // player's pad.
                    if (Application.Scene.ViewCamera!=null)
                    {
                        Application.Scene.ViewCamera.Target = m_myActor;
                        Application.Scene.ViewCamera.PlayerIndex = ControllingPlayer.Value;
                    }

                    break;
                default:
                    Actor actorPlayer = Application.Scene.find_actor("actor0");
                    Actor actorBoss = Application.Scene.find_actor("boss0");
                    if (actorPlayer != null && actorBoss != null)
                    {
                        // The boss only gets enemy AI when both the player and the boss exist in
                        // the stage.
                        actorBoss.CharaAI = new CharaAIEnemy(actorBoss);
                    }
                    if (actorPlayer != null)
                        m_myActor = actorPlayer;

                    if (Application.Scene.GameCamera != null)
                    {
                        // The game camera listens to the controlling player, or to pad One when
                        // the screen has no controlling player.
                        if (ControllingPlayer != null)
                        {
                            Application.Scene.GameCamera.PlayerIndex = (PlayerIndex)ControllingPlayer;
                        }
                        else
                        {
                            Application.Scene.GameCamera.PlayerIndex = PlayerIndex.One;
                        }
                    }

                    Application.has_weapon(m_myActor, true);
                    // Clearing the list keeps single-player modes from seeing VS actors left over
                    // from an earlier load.
                    Application.Scene.VSModeActors.Clear();
                    Application.Scene.m_activeCameraID.Value = 5;
                    // Only the single-player modes enable the dead event, whose end Update handles
                    // as a miss.
                    Application.Scene.DeadEventEnable = true;
                    Application.Scene.VSMode = false;
                    break;
            }

            m_spCoinMarkG = new Sprite("CoinMarkG");
            m_spCoinMarkS = new Sprite("CoinMarkS");

            // The digits are drawn from these sprites by repositioning the same object for each
            // digit inside one sprite batch.
            m_spBeckyNum = new Sprite[11];
            m_spBeckyNum[0] = new Sprite("BNum0");
            m_spBeckyNum[1] = new Sprite("BNum1");
            m_spBeckyNum[2] = new Sprite("BNum2");
            m_spBeckyNum[3] = new Sprite("BNum3");
            m_spBeckyNum[4] = new Sprite("BNum4");
            m_spBeckyNum[5] = new Sprite("BNum5");
            m_spBeckyNum[6] = new Sprite("BNum6");
            m_spBeckyNum[7] = new Sprite("BNum7");
            m_spBeckyNum[8] = new Sprite("BNum8");
            m_spBeckyNum[9] = new Sprite("BNum9");
            m_spBeckyNum[10] = new Sprite("BNumX");

            if (Application.Scene.IsDemoPlay)
            {
                // Demo input is loaded from stage/<mode>/mapNNNN_replay, with the stage number
                // padded to four digits.
                string replayName = String.Format("stage/" + Application.StageMode.ToString() + "/map{0:0000}_replay", Application.CurrentStage);
                // For example NewGame stage 2 loads "stage/NewGame/map0002_replay". The float
                // array becomes the actor's input, and Update returns to the main menu once
                // IsReplayEnd reports true and no scene event is active.
                m_myActor.ReplayInput = LaGraphic.ContentManager.Load<float[]>(replayName);
                m_spDEMO = new Sprite("DEMO");
            }
            else
            {
                // Outside demo play, the replay input is cleared so the actor reads its pad and no
                // earlier replay.
                m_myActor.ReplayInput = null;
            }


            // qatz_round2.fbxのArea2付近の表示が遅かったため読み込んでおく
            Actor muro0 = Application.Scene.get_stored_actor("grA0");
            // All four stored actors receive the same ground textures and material. modify_texture
            // ignores any lookup that came back null.
            Actor muro1 = Application.Scene.get_stored_actor("grB0");
            Actor muro2 = Application.Scene.get_stored_actor("grC0");
            Actor muro3 = Application.Scene.get_stored_actor("grD0");


            // Ground and bump textures are loaded once here and shared by every mesh that
            // modify_texture touches.
            Texture2D texGround = LaGraphic.ContentManagerBGCubemap.Load<Texture2D>(envStage.m_envTex.GroundTex);
            Texture2D texGroundBump = LaGraphic.ContentManagerBGCubemap.Load<Texture2D>(envStage.m_envTex.GroundBump);
            modify_texture(muro0, texGround, texGroundBump, envStage);
            modify_texture(muro1, texGround, texGroundBump, envStage);
            modify_texture(muro2, texGround, texGroundBump, envStage);
            modify_texture(muro3, texGround, texGroundBump, envStage);


            // One tile texture is given to InstModels[1], to the break-block effect and to
            // BlockRender, so blocks, their fragments and the batched block render all show the
            // same stage tile.
            Texture2D tileImage = LaGraphic.ContentManagerBGCubemap.Load<Texture2D>(envStage.m_envTex.RengaTex);

            // qatz_round2.fbxのステージの見え方が変わると嫌なので敢えて違うテクスチャを使っている
            Application.Scene.StageMap.InstModels[1].CharTex = tileImage;


            Texture2D bgtex = LaGraphic.ContentManagerBGCubemap.Load<Texture2D>(envStage.m_envTex.BgBlockTex);
            // The background block texture for the stage map comes from the same environment
            // entry.
            Application.Scene.StageMap.Texture = bgtex;

            (ActionGame.ParticleExecute.ModelEffectPlayer.get_effect(ActionGame.ModelEffectPlayer.EffectID.BreakBlock) as ModelEffectBreakBlock).m_context.CharTex = tileImage;
            Application.BlockRender.CharTex = tileImage;        //ブロックのタイル化

            // The game camera is limited to the stage map's bounding box.
            Application.Scene.GameCamera.StageBBox = Application.Scene.StageMap.BBox;

            // レンダーリージョンと蜃気楼エフェクトの初期化
            m_renderRegion.init(LaGraphic.graphics_device_manager.PreferredBackBufferWidth, LaGraphic.graphics_device_manager.PreferredBackBufferHeight, false);
            // The refraction displacement target is a fixed 512 by 512. Draw samples it as a
            // displacement texture over the full-screen scene, so its size does not follow the
            // back buffer.
            m_refractionRR.init(512, 512, false);

            // Both shaders come from the main content manager, so unloading the background manager
            // at the next load does not drop them.
            m_desaturateEffect = LaGraphic.ContentManager.Load<Effect>("Shader/desaturate");
            m_refractionEffect = LaGraphic.ContentManager.Load<Effect>("Shader/refraction");


            // The heart model is borrowed from the model editor's attach context and its matrix is
            // changed in place.
            AtModel model2 = Application.ModelEditor.AttachContext.find_model("gameobj/Heart");
            // The heart model is squashed to half width in X.
            model2.Matrix = Matrix.CreateScale(0.5f, 1.0f, 1.0f);
            // A stand-alone heart actor is built by hand: a prototype-only skeleton, the editor's
            // environment texture, the model added and merged, then the avatar initialised and the
            // skeleton posed once for rendering. It is kept invisible, and draw_heart renders it
            // with an explicit matrix.
            m_heartMark = new Actor("heartMark", Application.Scene, -1, -1, "model/gameobj", "");
            m_heartMark.Skeleton = Skeleton.create_skeleton_proto_only();
            m_heartMark.AttachContext.EnvTex = Application.ModelEditor.AttachContext.EnvTex;
            m_heartMark.AttachContext.add_model(model2, m_heartMark.Skeleton);
            m_heartMark.AttachContext.merge_mesh(m_heartMark.Skeleton);
            m_heartMark.Position = Vector3.Zero;
            m_heartMark.init_avater(LaGraphic.ContentManager);
            m_heartMark.Skeleton.calc_skeleton(0f);
            m_heartMark.Skeleton.copy_for_render();
            foreach (AtModel model in m_heartMark.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }
            // The mesh is merged a second time after every model has been marked visible, so the
            // last merge sees the final visibility.
            m_heartMark.AttachContext.merge_mesh(m_heartMark.Skeleton);
            m_heartMark.Visibility = false;

            // The instanced heart model is what Draw uses for the VS HP display, with one instance
            // per heart slot with a scale above 0. It casts no shadow and is tinted red through
            // its diffuse and ambient colours.
            m_heartInst = LaGraphic.ContentManager.Load<InstancedModel>("Heart");
            m_heartInst.ShadowType = ShadowType.None;
            m_heartInst.ShaderType = ShaderType.Skin;
            m_heartInst.Diffuse = new Vector3(1.5f,0.5f,0.5f);
            m_heartInst.Ambient = new Vector3(1.0f, 0.5f, 0.5f);
            m_heartInst.Specular = new Vector3(1.0f,1.0f,1.0f);
            m_heartInst.SpecularPower = 100;

            // The HUD face icon is built from the local actor's avatar. Update and HandleInput
            // rebuild it whenever the avatar changes.
            Application.make_becky_face_icon(m_myActor.AvatarID);

            Application.Scene.make_attack_sort_actors();

            // The best time is read once at load, so a record set during this stage shows only
            // after the next load.
            m_bestTime = Application.m_bestTime[(int)Application.StageMode][Application.CurrentStage];
            // A collection is forced while the screen is still loading, so garbage from loading is
            // collected here and not during play.
            GC.Collect();

            if (m_myActor != null)
            {
                // This runs after the mode switch, so it undoes the IsInputEnable = false set in
                // the gallery branch.
                m_myActor.IsInputEnable = true;
            }

            // Group actors are refreshed last, after every actor change above.
            Application.Scene.reflesh_group_actors();
        }
        //モデル群
        public override void UnloadContent()
        {
            // Frees the hand-built heart actor, which LoadContent created outside the scene's own
            // lists.
            m_heartMark.release();

            // Avatar 8 is switched back to the previous avatar when leaving, so it does not carry
            // over.
            if (Application.Scene.PlayerActor != null && Application.Scene.PlayerActor.AvatarID == 8)
            {
                Application.Scene.PlayerActor.AvatarID = Application.Scene.PlayerActor.PrevAvatarID;
            }
        }

        /// <summary>
        /// Picks the hint art folder by the current UI culture. With "ja" as the two-letter
        /// language, "hint3" becomes "HINT/ja/hint3"; every other language gets "HINT/en/hint3".
        /// </summary>
        private string get_hint_picture(string s)
        {
            if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja")
            {
                return "HINT/ja/" + s;
            }
            else
            {
                return "HINT/en/" + s;
            }
        }

        /// <summary>
        /// Needs exactly two entries in VSModeActors and is called at most once per match, from the
        /// end of either the gate event or the dead event. If the gate event already set
        /// m_winActor, the HP check is skipped and only the counters change.
        /// </summary>
        public void vs_end()
        {
            if (m_winActor == null)
            {
                // The winner is the actor still above 0 HP; if both are at 0 or below, m_winActor
                // stays null and the match counts as a draw. When both are alive, actor 0 is taken
                // as the winner.
                if (Application.Scene.VSModeActors[0].HP > 0 || Application.Scene.VSModeActors[1].HP > 0)
                {
                    // For example, HP 0 against 3 picks actor 1 as the winner, and 2 against 0
                    // picks actor 0.
                    if (Application.Scene.VSModeActors[0].HP <= 0)
                    {
                        m_winActor = Application.Scene.VSModeActors[1];
                    }
                    else
                    {
                        m_winActor = Application.Scene.VSModeActors[0];
                    }
                }
            }

            if (m_winActor != null)
            {
                // Counts are from actor0's side: its win adds to WinCount, the other actor's win
                // adds to LoseCount.
                if (m_winActor.Name == "actor0")
                {
                    Application.WinCount++;
                }
                else
                {
                    Application.LoseCount++;
                }
            }
            else
            {
                Application.DrawCount++;
            }
        }

        /// <summary>
        /// GameScene
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Game, effect and camera times are each scaled by their own speed factor; the demo
            // uses a fixed 1/60 second step so the replay stays in sync with its recorded input.
            float elapsedTime = Application.Scene.SceneSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Effect time and camera time use their own speed factors. A slowed scene can
            // therefore still animate its camera and effects at a different rate.
            float elapsedEffectTime = Application.Scene.EffectSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            float elapsedCameraTime = Application.Scene.CameraSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (Application.Scene.IsDemoPlay)
            {
                // During demo play every step is exactly 1/60 second, whatever the real frame
                // time.
                elapsedTime = Application.Scene.SceneSpeed * (1 / 60.0f);
                elapsedEffectTime = Application.Scene.EffectSpeed * (1 / 60.0f);
                elapsedCameraTime = Application.Scene.CameraSpeed * (1 / 60.0f);

                if (Application.Scene.IsActiveSceneEvent == false)
                {
                    // The demo ends only between scene events, so a running event plays out before
                    // the menu is loaded.
                    if (m_myActor.IsReplayEnd())
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                    }
                }
            }
            else if (Application.Scene.Pause == false)
            {
                // Any active scene event blocks the pause-on-guide check, and the gallery never
                // pauses this way.
                bool hasSceneAction = false;
                foreach (SceneEvent tevt in Application.Scene.SceneEvents)
                {
                    if (tevt.IsActive)
                    {
                        hasSceneAction = true;
                        break;
                    }
                }

                if (hasSceneAction == false && Application.StageMode != StageMode.Gallery)
                {
                    if (Guide.IsVisible == true)
                    {
                        // Opening the pause menu also stops the time attack clock and pauses the
                        // music. The music is resumed further down on the first unpaused frame.
                        ScreenManager.AddScreen(new PauseMenuScreen(false), ControllingPlayer);
                        Application.Scene.Pause = true;
                        Application.m_timeAttack.Stop();
                        if (m_cueBGM != null)
                            m_cueBGM.Pause();
                    }
                }
            }

            // base.Update runs before any scene work on every frame, paused or not, so screen
            // transitions keep advancing while the game is paused.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            m_totalTime += elapsedTime;
            if (Application.Scene.Pause == false)
            {
                // Music paused by the pause menu is resumed here once Pause is false again.
                if (m_cueBGM != null && m_cueBGM.State == SoundState.Paused)
                    m_cueBGM.Resume();

                if (Application.Scene.IsEditMode)
                {
                    if (ControllingPlayer != null)
                    {
                        // Edit mode updates only when a controlling player exists, with that
                        // player's pad.
                        Application.EditMode.update_edit_mode(m_myActor, GamePadControlList.get_game_pad((PlayerIndex)ControllingPlayer));
                    }
                }

                // One call advances the whole scene using the three separately scaled times.
                Application.update_scene(elapsedTime, elapsedEffectTime, elapsedCameraTime);
                fpsCounter.Update(gameTime);

                // A costume change left pending by a scene event (a star, a red heart, Red hit or
                // through the gate) is applied as a trigger change is.
                Actor player = Application.Scene.PlayerActor;
                if (player.ModifyAvatarID != -1)
                {
                    // ModifyAvatarID -1 means no change is pending. It is reset right after the
                    // switch, so the change is applied once. The steps that follow re-derive the
                    // edit parameters for the new avatar, rebuild the face icon and re-apply
                    // weapon visibility, in the same order HandleInput uses for trigger changes.
                    player.change_avatar(player.ModifyAvatarID);
                    player.ModifyAvatarID = -1;
                    Application.EditMode.calc_default_diff(player);
                    Application.make_becky_face_icon(player.AvatarID);
                    Application.has_weapon(player, Application.StageMode != StageMode.Gallery);
                    Application.EditMode.load_edit_params(Application.m_editParams[player.AvatarID]);
                    Application.EditMode.apply_edit_mode(player, false);
                }

                // The time attack clock starts once, on the first frame after the stage start
                // event ends.
                if (Application.Scene.m_sceneEventStageStart!=null && m_isSceneStart == false && Application.Scene.m_sceneEventStageStart.IsActive == false)
                {
                    // Starts the time attack clock that pausing and the end events stop.
                    Application.m_timeAttack.Start();
                    m_isSceneStart = true;
                }

                if (Application.Scene.m_sceneEventGetStar != null && Application.Scene.m_sceneEventGetStar.IsActive == true)
                {
                    // The star for this stage is taken only once; the face icon is rebuilt to show
                    // it.
                    if (Application.Scene.StarExists[Application.CurrentStage] == true)
                    {
                        // Clearing the flag makes the star count only once per stage, even though
                        // the event stays active for several frames.
                        Application.Scene.StarExists[Application.CurrentStage] = false;
                        Application.make_becky_face_icon(m_myActor.AvatarID);
                    }
                }

                if (Application.Scene.m_sceneEventThroughGate != null)
                {
                    if (Application.Scene.m_sceneEventThroughGate.IsActive)
                    {
                        // The flag records that the gate event was active, so the first frame
                        // after it ends can be spotted in the else branch below.
                        m_raiseThroughGate = true;

                        Application.m_timeAttack.Stop();
                        // The active actor is taken as the winner. vs_end then skips its HP check,
                        // and the dead-event handler treats a non-null winner as a VS result, not
                        // a miss.
                        m_winActor = Application.Scene.ActiveActor;

                        if (Application.Scene.m_sceneEventThroughGate.IsMessageTiming)
                        {
                            // The bonus is computed once, on the first message-timing frame,
                            // because the message string is set here; on later frames the else
                            // branch drains coins into the score instead.
                            if (m_timeBonusMessage == null)
                            {
                                // The loop keeps the time of the last actor with an
                                // ActionControlSame; if no such actor exists both values stay 0,
                                // which earns the largest bonus.
                                int clearTimeInt = 0;
                                float clearTime = 0f;

                                foreach (Actor actor in Application.Scene.Actors)
                                {
                                    ActionControlSame controlSame = actor.ActionControl as ActionControlSame;

                                    if (controlSame != null)
                                    {
                                        // The whole-second value is truncated, so a clear at 10.9
                                        // seconds counts as 10 and still earns the 20000 bonus,
                                        // while the fractional time goes to the record tables.
                                        clearTimeInt = (int)controlSame.Time;
                                        clearTime = controlSame.Time;
                                    }
                                }

                                // Pairs of (upper bound in whole seconds, bonus points), checked
                                // in order; the first bound that the elapsed time does not exceed
                                // wins. For example 12 seconds fails 10 and passes 15, so the
                                // bonus is 15000; 51 seconds or more matches nothing and the bonus
                                // stays 0.
                                int[] bonusScoreKey = new int[] { 10, 20000, 15, 15000, 20, 10000, 25, 5000, 30, 2000, 35, 1000, 40, 500, 45, 100, 50, 0 };

                                int timeBonus = 0;
                                for (int i = 0; i < bonusScoreKey.Length / 2; ++i)
                                {
                                    if (clearTimeInt <= bonusScoreKey[i * 2])
                                    {
                                        timeBonus = bonusScoreKey[i * 2 + 1];
                                        break;
                                    }
                                }

                                // Setting m_timeBonusMessage also turns on the time bonus panel in
                                // Draw and stops this block from running again for this screen.
                                m_gameTimeMessage = "GAME TIME       " + clearTimeInt + " SECONDS";
                                m_timeBonusMessage = "TIME BONUS      " + timeBonus + " POINTS";

                                Application.Scene.score += timeBonus;

                                // The raw time and bonus are stored for Draw, which prints them as
                                // numbers next to the panel sprites.
                                m_gameTimeValue = clearTime;
                                m_timeBonusValue = timeBonus;

                                // A best time of 0 or less means no record yet; otherwise the
                                // smaller time is kept, since lower is better.
                                if (Application.m_bestTime[(int)Application.StageMode][Application.CurrentStage] <= 0.0f)
                                    Application.m_bestTime[(int)Application.StageMode][Application.CurrentStage] = clearTime;
                                else if (Application.m_bestTime[(int)Application.StageMode][Application.CurrentStage] > clearTime)
                                    Application.m_bestTime[(int)Application.StageMode][Application.CurrentStage] = clearTime;

                                // The clear time is stored for every clear, even when it does not
                                // beat the best time.
                                Application.m_clearTime[(int)Application.StageMode][Application.CurrentStage] = clearTime;
                            }
                            else
                            {
                                // Each frame moves at most one gold coin (50 points) and one
                                // silver coin (200 points) into the score, so the count-down is
                                // paced by the frame rate, not by time.
                                m_coinTime += elapsedTime;
                                // Example: with 3 gold and 1 silver coins, the first frame adds
                                // 250 points, and the next two frames add 50 each.
                                if (Application.Scene.CoinNumG > 0)
                                {
                                    Application.Scene.CoinNumG--;
                                    Application.Scene.score += 50;
                                }

                                if (Application.Scene.CoinNumS > 0)
                                {
                                    Application.Scene.CoinNumS--;
                                    Application.Scene.score += 200;
                                }
                            }
                        }

                    }
                    else if (m_raiseThroughGate)
                    {
                        // This is the first frame after the gate event ended. The flag is cleared
                        // so the transition below starts only once.
                        m_raiseThroughGate = false;
                        // m_isSceneEnd keeps the stage-clear and death handlers from starting a
                        // second screen transition once either has fired.
                        if (m_isSceneEnd == false)
                        {
                            // Item ratios are reset at stage end. Free mode also sets RatioOneUp
                            // to -1.
                            Application.Scene.IsSceneEnd = true;

                            Application.Scene.reset_item_ratio();

                            if (Application.StageMode == StageMode.Free)
                            {
                                Application.Scene.RatioOneUp = -1;
                            }

                            if (Application.Scene.IsDemoPlay)
                            {
                                // A gate clear during demo play goes back to the main menu and
                                // does not advance the stage.
                                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                            }
                            else
                            {
                                switch (Application.StageMode)
                                {
                                    case StageMode.Free:
                                    case StageMode.NewGame:
                                    case StageMode.ChallengeMode:
                                    case StageMode.ShortApChallenge:
                                    case StageMode.EditNum:
                                        // ClearedStage only grows and never exceeds MAX_STAGE.
                                        Application.ClearedStage = Math.Min(Application.MAX_STAGE, Math.Max(Application.ClearedStage, Application.CurrentStage));

                                        // If CurrentStage was already MAX_STAGE, the increment
                                        // goes one past it. The check below then pins it back and
                                        // loads the results screen; otherwise a new GameplayScreen
                                        // loads the next stage in the same mode.
                                        Application.CurrentStage++;

                                        // Past the last stage the index is pinned to MAX_STAGE so
                                        // the results screen and any later lookup stay inside the
                                        // per-mode tables.
                                        if (Application.CurrentStage > Application.MAX_STAGE)
                                        {
                                            Application.CurrentStage = Application.MAX_STAGE;
                                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new ResultMenuScreen());
                                        }
                                        else
                                        {
                                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(Application.StageMode));
                                        }
                                        break;
                                    case StageMode.VSBattle:
                                        // vs_end decides the winner and updates the win, lose or
                                        // draw count. A draw opens the end menu without a banner,
                                        // and a win passes the matching m_vsWon sprite.
                                        vs_end();
                                        if (m_winActor == null)
                                            ScreenManager.AddScreen(new PauseMenuScreen(true), ControllingPlayer);
                                        else
                                        {
                                            if (m_winActor.Name == "actor0")
                                            {
                                                ScreenManager.AddScreen(new PauseMenuScreen(true, m_vsWon[0]), ControllingPlayer);
                                            }
                                            else
                                            {
                                                ScreenManager.AddScreen(new PauseMenuScreen(true, m_vsWon[1]), ControllingPlayer);
                                            }
                                        }
                                        // The clock, the scene and all sounds stop while the VS
                                        // end menu is shown.
                                        Application.m_timeAttack.Stop();
                                        Application.Scene.Pause = true;
                                        ActionGame.GameSound.StopAll();
                                        break;
                                }


                            }
                            // Set after every branch, including demo play, so neither this handler
                            // nor the dead handler can start a second transition.
                            m_isSceneEnd = true;
                        }
                    }
                }

                if (Application.Scene.m_sceneEventDead != null)
                {
                    if (Application.Scene.m_sceneEventDead.IsActive)
                    {
                        // The flag lets the first inactive frame after the event be handled below.
                        m_raiseDead = true;
                        // The dead event length depends on lives left: a shorter pause when a
                        // retry follows, a longer one before game over; falls use 0.1 or 0.6
                        // seconds instead.
                        if (Application.Scene.NumBecky > 1)
                        {
                            Application.Scene.m_sceneEventDead.TimeEvent = 1F;
                        }
                        else
                        {
                            Application.Scene.m_sceneEventDead.TimeEvent = 2F;
                        }
                        // The fall check runs last, so it overrides the values above: with 3 lives
                        // a fall lasts 0.1 seconds, and with 1 life it lasts 0.6. These durations
                        // are written again on every active frame.
                        if (Application.Scene.m_sceneEventDead.IsFall)
                        {
                            Application.Scene.m_sceneEventDead.TimeEvent = 0.1F;
                            if (Application.Scene.NumBecky <= 1)
                            {
                                Application.Scene.m_sceneEventDead.TimeEvent = 0.6F;
                            }
                        }
                    }
                    else if (m_raiseDead)
                    {
                        // The first frame after the dead event ended. The flag is cleared so the
                        // result is handled once.
                        m_raiseDead = false;
                        if (m_isSceneEnd == false)
                        {
                            if (Application.Scene.IsDemoPlay)
                            {
                                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                            }
                            else
                            {
                                if (Application.StageMode == StageMode.VSBattle)
                                {
                                    // In VS, vs_end decides the outcome. A draw leaves m_winActor
                                    // null and falls into the miss path below.
                                    vs_end();
                                }
                                
                                // A null winner means a normal miss (or a VS draw): a life is
                                // taken except in Free mode, and the stage reloads while lives
                                // remain, otherwise game over.
                                if (m_winActor == null)
                                {
                                    // Each miss raises the heart drop ratio by 0.2.
                                    Application.Scene.RatioHeart += 0.2f;

                                    // Free mode never takes a life or counts a death. With lives
                                    // above 0 it keeps reloading the stage.
                                    if (Application.StageMode != StageMode.Free)
                                    {
                                        Application.Scene.NumBecky--;
                                        Application.Scene.DeadCount++;

                                    }

                                    //ゲームオーバー
                                    if (Application.Scene.NumBecky > 0)
                                    {
                                        // Example: with 2 lives in NewGame the count drops to 1
                                        // and the same stage reloads; with 1 life it drops to 0
                                        // and the game-over menu opens over the paused scene.
                                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(Application.StageMode));
                                    }
                                    else
                                    {
                                        ScreenManager.AddScreen(new GameOverMenuScreen(), ControllingPlayer);
                                        Application.Scene.Pause = true;
                                    }
                                }
                                else
                                {
                                    // A VS winner gets the matching win banner in the end menu,
                                    // and the scene is paused.
                                    if (m_winActor.Name == "actor0")
                                    {
                                        ScreenManager.AddScreen(new PauseMenuScreen(true, m_vsWon[0]), ControllingPlayer);
                                        Application.Scene.Pause = true;
                                    }
                                    else
                                    {
                                        ScreenManager.AddScreen(new PauseMenuScreen(true, m_vsWon[1]), ControllingPlayer);
                                        Application.Scene.Pause = true;
                                    }
                                }
                            }
                            m_isSceneEnd = true;
                            // The clock and all sounds stop once the stage outcome is decided,
                            // whether the outcome is a demo exit, a reload, game over or a VS
                            // result.
                            Application.m_timeAttack.Stop();
                            ActionGame.GameSound.StopAll();
                        }
                    }
                }

                // Hints are checked only while the stage is still running: no end handled yet,
                // both the gate and dead events present and inactive, and the active actor not
                // paused.
                if (m_isSceneEnd == false)
                {
                    if (Application.Scene.m_sceneEventThroughGate != null
                        && Application.Scene.m_sceneEventThroughGate.IsActive == false)
                    {
                        if (Application.Scene.m_sceneEventDead != null
                            && Application.Scene.m_sceneEventDead.IsActive == false)
                        {
                            if (Application.Scene.ActiveActor.Pause == false)
                            {
                                // ヒント
                                if (m_isHint)
                                {
                                    // The hint timer only advances while these conditions hold, so
                                    // paused time and event time do not count toward hintTiming.
                                    m_timeHint += elapsedTime;

                                    StageMapDrawable staMap = Application.Scene.StageMap;
                                    Vector3 plaPos = Application.Scene.ActiveActor.Position;
                                    // Example: with Offset.X 0 and UnitSize.X 2, basePos.X is -1,
                                    // and a player at X 19 gives (19 + 1) / 2 = column 10, which
                                    // triggers the stage 2 hint.
                                    Vector3 basePos = staMap.Offset - staMap.UnitSize * 0.5f;

                                    // Converts the player's world X into a block column, measured
                                    // from the left edge of the first cell (offset minus half a
                                    // unit).
                                    int nowX = (int)((plaPos.X - basePos.X) / staMap.UnitSize.X);  // 経過秒数かブロックの座標が同じだったら実行

                                    // A hint fires when its timer passes a positive hintTiming for
                                    // the stage, or when the player reaches hintPosX; -1 in either
                                    // table turns that trigger off. The hint arrays are indexed by
                                    // CurrentStage, so they must have an entry for every stage
                                    // reached in Free mode.
                                    if (hintTiming[Application.CurrentStage] > 0 && m_timeHint > hintTiming[Application.CurrentStage]
                                        || nowX == hintPosX[Application.CurrentStage])
                                    {
                                        // Cleared before the box is built, so at most one stage
                                        // hint opens per load.
                                        m_isHint = false;
                                        // The guard only protects the hintMessage lookup;
                                        // hintTiming and hintPosX are read before it with the same
                                        // index.
                                        if (Application.CurrentStage < hintMessage.Length)
                                        {
                                            MessageBoxScreen confirmHintMessageBox;
                                            // Both text and picture present gives a picture box.
                                            // Otherwise a text-only box is built with false as its
                                            // second argument.
                                            if (hintMessage[Application.CurrentStage] != "" && hintPicture[Application.CurrentStage] != "")
                                            {
                                                confirmHintMessageBox = new MessageBoxScreen(hintMessage[Application.CurrentStage], get_hint_picture(hintPicture[Application.CurrentStage]));
                                            }
                                            else
                                            {
                                                confirmHintMessageBox = new MessageBoxScreen(hintMessage[Application.CurrentStage], false);
                                            }

                                            confirmHintMessageBox.Accepted += confirmHintMessageBox_Accepted;
                                            // Cancel uses the accept handler too, so closing a
                                            // hint either way unpauses the scene.
                                            confirmHintMessageBox.Cancelled += confirmHintMessageBox_Accepted;

                                            // Stages 1 and 8 add a second picture page through
                                            // NextWindow, shown after the first page.
                                            if (Application.CurrentStage == 1)
                                            {
                                                confirmHintMessageBox.NextWindow = get_hint_picture("hint1_2");
                                            }
                                            else if (Application.CurrentStage == 8)
                                            {
                                                confirmHintMessageBox.NextWindow = get_hint_picture("hint8_2");
                                            }

                                            ScreenManager.AddScreen(confirmHintMessageBox, ControllingPlayer);

                                            // The scene stays paused until the box closes.
                                            // confirmHintMessageBox_Accepted then clears Pause.
                                            Application.Scene.Pause = true;
                                        }
                                    }
                                }

                                if (m_isKillerHint)
                                {
                                    // The killer hint watches the actor named "same0" and only
                                    // acts when that actor is driven by an ActionControlSame.
                                    Actor killerBeck = Application.Scene.find_actor("same0");
                                    if (killerBeck != null)
                                    {
                                        ActionControlSame actionControl = killerBeck.ActionControl as ActionControlSame;
                                        if (actionControl != null)
                                        {
                                            // The killer hint waits until the chaser is visible
                                            // and its timer passes 65 seconds; it also clears the
                                            // app-wide flag so it is shown only once across
                                            // stages.
                                            if (killerBeck.Visibility == true && actionControl.Time > 65)
                                            {
                                                m_isKillerHint = false;
                                                Application.m_isKillerHint = false;

                                                // Picture-only box: the message text is empty and
                                                // the art comes from "hint_killer".
                                                MessageBoxScreen confirmHintMessageBox = new MessageBoxScreen("", get_hint_picture("hint_killer"));
                                                confirmHintMessageBox.Accepted += confirmHintMessageBox_Accepted;
                                                confirmHintMessageBox.Cancelled += confirmHintMessageBox_Accepted;

                                                ScreenManager.AddScreen(confirmHintMessageBox, ControllingPlayer);

                                                Application.Scene.Pause = true;
                                            }
                                        }
                                    }

                                }

                                // 命見つけたぞ
                                if (m_isHeartHint && Application.Scene.m_sceneEventGetHeart.IsHintMessageTiming)
                                {
                                    // Cleared locally and on Application, like the killer hint, so
                                    // it is not shown again in later stages of modes other than
                                    // Free.
                                    m_isHeartHint = false;
                                    Application.m_isHeartHint = false;

                                    MessageBoxScreen confirmHintMessageBox = new MessageBoxScreen("", get_hint_picture("hint_heart"));
                                    confirmHintMessageBox.Accepted += confirmHintMessageBox_Accepted;
                                    confirmHintMessageBox.Cancelled += confirmHintMessageBox_Accepted;

                                    ScreenManager.AddScreen(confirmHintMessageBox, ControllingPlayer);

                                    Application.Scene.Pause = true;
                                }

                                // コスチェンを教える
                                if (m_isCostumeHint && Application.Scene.m_sceneEventGetStar.IsHintMessageTiming)
                                {
                                    // Only the local flag is cleared. This hint is armed only on
                                    // Free stage 4, so nothing needs to be stored app-wide.
                                    m_isCostumeHint = false;

                                    MessageBoxScreen confirmHintMessageBox = new MessageBoxScreen("", get_hint_picture("hint_costume_change"));
                                    confirmHintMessageBox.Accepted += confirmHintMessageBox_Accepted;
                                    confirmHintMessageBox.Cancelled += confirmHintMessageBox_Accepted;

                                    ScreenManager.AddScreen(confirmHintMessageBox, ControllingPlayer);

                                    Application.Scene.Pause = true;
                                }

                                // ドクロ
                                if (m_isAddStageHint && Application.Scene.m_sceneEventGetDokuro.IsHintMessageTiming)
                                {
                                    // This hint is armed only in Free mode. It opens when the
                                    // dokuro event reaches its hint-message timing.
                                    m_isAddStageHint = false;

                                    MessageBoxScreen confirmHintMessageBox = new MessageBoxScreen("", get_hint_picture("hint_add_stage"));
                                    confirmHintMessageBox.Accepted += confirmHintMessageBox_Accepted;
                                    confirmHintMessageBox.Cancelled += confirmHintMessageBox_Accepted;

                                    ScreenManager.AddScreen(confirmHintMessageBox, ControllingPlayer);

                                    Application.Scene.Pause = true;
                                }

                            }
                        }
                    }
                }

                if (Application.StageMode == StageMode.Gallery && Application.Scene.IsEditMode == false)
                {
                    // In the gallery the actor drifts back to its start point and turns 5 degrees
                    // per second about Y.
                    m_myActor.Position = Vector3.Lerp(m_myActor.Position, m_galleryPos, elapsedTime * 0.1f);
                    Vector3 rot = m_myActor.Rot;
                    rot.Y += elapsedTime * 5;
                    m_myActor.Rot = rot;
                }
            }
        }


        /// <summary>
        /// ヒントで決定を選択したら実行される
        /// 全キー押下情報クリアした後にキーON情報を戻す
        /// </summary>
        void confirmHintMessageBox_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Used for both Accepted and Cancelled on every hint box. It is the only place in this
            // screen that lifts the pause a hint set.
            Application.Scene.Pause = false;
            // Clearing the buffered input stops the button that closed the hint from also acting
            // in the game.
            Application.Scene.PlayerActor.ActionControl.input_buf(ActionControl.InputKey.ReservedClear);
        }

        private Sprite m_spStageRecord;
        /// <summary>
        /// Read once in LoadContent from Application.m_bestTime. Draw shows the record only when
        /// this is above 0.
        /// </summary>
        private float m_bestTime = 0;
        
        /// <summary>
        /// Sprites for the time bonus panel. They are drawn only after m_timeBonusMessage has been
        /// filled.
        /// </summary>
        private Sprite m_spTB_GAME_TIME;
        private Sprite m_spTB_TIME_BONUS;
        private Sprite m_spTB_SEC;
        private Sprite m_spTB_PTS;

        /// <summary>
        /// Added to each frame while coins are drained into the score after the gate message.
        /// </summary>
        private float m_coinTime = 0;

        /// <summary>
        /// Both messages stay null until the first gate message-timing frame. m_timeBonusMessage
        /// being null is what marks the bonus as not yet computed.
        /// </summary>
        private string m_gameTimeMessage = null;
        private string m_timeBonusMessage = null;
        /// <summary>
        /// Clear time and bonus points kept for Draw, which prints them with draw_time_number.
        /// </summary>
        private float m_gameTimeValue = 0;
        private int m_timeBonusValue = 0;


        /// <summary>
        /// Let the user exit the game.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // A null input state is rejected before any other handling.
            if (input == null)
                throw new ArgumentNullException("input");

            if (Application.Scene.IsDemoPlay)
            {
                PlayerIndex dmyIdx = PlayerIndex.One;
                if (Application.Scene.IsActiveSceneEvent == false)
                {
                    // Any of A, B, X, Y or Start on any pad ends the demo, but only while no scene
                    // event is active. dmyIdx receives the pad index and is not used afterwards.
                    if (GamePadControlList.is_press(Buttons.A, ref dmyIdx) || GamePadControlList.is_press(Buttons.B, ref dmyIdx) || GamePadControlList.is_press(Buttons.X, ref dmyIdx) || GamePadControlList.is_press(Buttons.Y, ref dmyIdx) || GamePadControlList.is_press(Buttons.Start, ref dmyIdx))
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                    }
                }
            }
            else
            {

                // Look up inputs for the active player profile.
                int playerIndex = (int)ControllingPlayer;

                // Only the controlling player's pad is checked for disconnection.
                GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

                // A pad counts as disconnected only on the first frame it is gone after being
                // connected, so the pause menu opens once and not every frame.
                bool gamePadDisconnected = !gamePadState.IsConnected &&
                                           input.GamePadWasConnected[playerIndex];

                bool hasSceneAction = false;
                foreach (SceneEvent tevt in Application.Scene.SceneEvents)
                {
                    if (tevt.IsActive)
                    {
                        hasSceneAction = true;
                        break;
                    }
                }

                if (hasSceneAction == false && Application.Scene.IsDemoPlay == false && Application.StageMode != StageMode.Gallery)
                {
                    // Pause button, pad loss or the system guide each open the pause menu, stop
                    // the clock and pause the music, with the same steps as in Update.
                    if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected || Guide.IsVisible == true)
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(false), ControllingPlayer);
                        Application.Scene.Pause = true;
                        Application.m_timeAttack.Stop();
                        if (m_cueBGM != null)
                            m_cueBGM.Pause();
                    }
                }

                // Costume triggers only work while the active actor moves: time running and the
                // actor not paused.
                if (Application.Scene.ActiveActor != null &&
                    Application.Scene.SceneSpeed > 0 &&
                    Application.Scene.ActiveActor.Pause == false)
                {
                    if (Application.StageMode == StageMode.VSBattle)
                    {
                        // During a VS match, either side's triggers cycle its costume and reload
                        // that side's face icon. The else-if chain allows only one change per
                        // frame across both pads.
                        if (Application.CurrentStage > 0)
                        {
                            GamePadControl game_padBecky = GamePadControlList.get_game_pad(Application.VSModeBeckyPlayerID);
                            GamePadControl game_padBoss = GamePadControlList.get_game_pad(Application.VSModeBossPlayerID);
                            if (game_padBecky.is_press(Buttons.LeftTrigger))
                            {
                                Operation.key_event_avatar_change_prev(m_myActor);
                                string texFace = String.Format(m_myActor.FolderName + "/icon/avatar{0:0000}", m_myActor.AvatarID);
                                m_vsFace[0].texture = LaGraphic.ContentManager.Load<Texture2D>(texFace);
                            }
                            else if (game_padBecky.is_press(Buttons.RightTrigger))
                            {
                                Operation.key_event_avatar_change_next(m_myActor);
                                string texFace = String.Format(m_myActor.FolderName + "/icon/avatar{0:0000}", m_myActor.AvatarID);
                                m_vsFace[0].texture = LaGraphic.ContentManager.Load<Texture2D>(texFace);
                            }
                            else if (game_padBoss.is_press(Buttons.LeftTrigger))
                            {
                                Operation.key_event_avatar_change_prev(m_targetActor);
                                string texFace = String.Format(m_targetActor.FolderName + "/icon/avatar{0:0000}", m_targetActor.AvatarID);
                                m_vsFace[1].texture = LaGraphic.ContentManager.Load<Texture2D>(texFace);
                            }
                            else if (game_padBoss.is_press(Buttons.RightTrigger))
                            {
                                Operation.key_event_avatar_change_next(m_targetActor);
                                string texFace = String.Format(m_targetActor.FolderName + "/icon/avatar{0:0000}", m_targetActor.AvatarID);
                                m_vsFace[1].texture = LaGraphic.ContentManager.Load<Texture2D>(texFace);
                            }
                        }
                    }
                    else
                    {
                        GamePadControl game_pad = GamePadControlList.get_game_pad((PlayerIndex)ControllingPlayer);

                        //gallery時にビッキーが透明だとここで強制的に表示してしまう
                        if (!Application.Scene.IsEditMode && m_myActor.AvatarID != 8)
                        {
                            if (game_pad.is_press(Buttons.LeftTrigger))
                            {
                                // The key event reports whether the avatar actually changed. Only
                                // then are edit parameters, face icon and weapon visibility
                                // re-applied, in the same order as the pending change in Update.
                                if (Operation.key_event_avatar_change_prev(m_myActor))
                                {
                                    Application.EditMode.calc_default_diff(m_myActor);
                                    Application.make_becky_face_icon(m_myActor.AvatarID);
                                    Application.has_weapon(m_myActor, Application.StageMode != StageMode.Gallery);
                                    Application.EditMode.load_edit_params(Application.m_editParams[m_myActor.AvatarID]);
                                    Application.EditMode.apply_edit_mode(m_myActor, false);
                                }

                            }
                            else if (game_pad.is_press(Buttons.RightTrigger))
                            {
                                if (Operation.key_event_avatar_change_next(m_myActor))
                                {
                                    Application.EditMode.calc_default_diff(m_myActor);
                                    Application.make_becky_face_icon(m_myActor.AvatarID);
                                    Application.has_weapon(m_myActor, Application.StageMode != StageMode.Gallery);
                                    Application.EditMode.load_edit_params(Application.m_editParams[m_myActor.AvatarID]);
                                    Application.EditMode.apply_edit_mode(m_myActor, false);
                                }
                            }
                        }
                    }
                }

                // N moves to the next stage and wraps from MAX_STAGE back to 1.
                if (KeyboardControl.is_press(Keys.N))
                {
                    // The N key works in every non-demo mode. From MAX_STAGE it wraps to 1, never
                    // to 0, so the VS and gallery selection stage is not reached this way.
                    Application.CurrentStage++;
                    if (Application.CurrentStage > Application.MAX_STAGE) Application.CurrentStage = 1;

                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(Application.StageMode));
                }

                if (Application.Scene.VSMode)
                {
                    // Stage 0 in VS mode is the join and ready screen. Its state lives in the
                    // player index and ready fields, and each button press changes one step.
                    if (Application.CurrentStage == 0)
                    {
                        // Per-frame flags: cancel marks that the first side changed costume this
                        // frame, and BeckyCancel or BossCancel mark a side that just left ready,
                        // so the B handling further down does not also drop that side's pad.
                        bool cancel = false;
                        bool BeckyCancel = false;
                        if (m_BeckyPlayerIndex != -1)
                        {
                            GamePadControl game_pad0 = GamePadControlList.get_game_pad((PlayerIndex)m_BeckyPlayerIndex);
                            if (!m_BeckyReady)
                            {
                                // While not ready, A readies the first side and the triggers cycle
                                // its costume. Once ready, only B matters, and it un-readies the
                                // side.
                                if (game_pad0.is_press(Buttons.A))
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    m_BeckyReady = true;
                                }
                                if (game_pad0.is_press(Buttons.LeftTrigger))
                                {
                                    Operation.key_event_avatar_change_prev(m_myActor);
                                    cancel = true;
                                }
                                else if (game_pad0.is_press(Buttons.RightTrigger))
                                {
                                    Operation.key_event_avatar_change_next(m_myActor);
                                    cancel = true;
                                }
                            }
                            else if (game_pad0.is_press(Buttons.B))
                            {
                                ActionGame.GameSound.PlayCue(SoundTrack.se_10);
                                m_BeckyReady = false;
                                BeckyCancel = true;
                            }
                        }

                        bool BossCancel = false;
                        if (m_BossPlayerIndex != -1)
                        {
                            GamePadControl game_pad1 = GamePadControlList.get_game_pad((PlayerIndex)m_BossPlayerIndex);
                            if (!m_BossReady)
                            {
                                // The second side follows the same A and B rules. Its trigger
                                // handling sits outside the ready check, so it runs whether or not
                                // that side is ready.
                                if (game_pad1.is_press(Buttons.A))
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    m_BossReady = true;
                                }
                            }
                            else if (game_pad1.is_press(Buttons.B))
                            {
                                ActionGame.GameSound.PlayCue(SoundTrack.se_10);
                                m_BossReady = false;
                                BossCancel = true;
                            }
                            // The second player's costume change is skipped on a frame where the
                            // first player changed theirs.
                            if (!cancel)
                            {
                                if (game_pad1.is_press(Buttons.LeftTrigger))
                                {
                                    Operation.key_event_avatar_change_prev(m_targetActor);
                                }
                                else if (game_pad1.is_press(Buttons.RightTrigger))
                                {
                                    Operation.key_event_avatar_change_next(m_targetActor);
                                }
                            }
                        }

                        // When both players are ready, the saved VS stage is loaded with the
                        // chosen pads, and VSModeStage is set to -1 so the selection step is not
                        // run again.
                        if(m_BeckyReady && m_BossReady)
                        {
                            // The stage chosen before selection is restored from VSModeStage. The
                            // joined pads become the saved VS pad IDs, and the method returns so
                            // nothing else runs on this frame.
                            Application.CurrentStage = Application.VSModeStage;
                            Application.VSModeStage = -1;
                            Application.VSModeBeckyPlayerID = (PlayerIndex)m_BeckyPlayerIndex;
                            Application.VSModeBossPlayerID = (PlayerIndex)m_BossPlayerIndex;
                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(Application.StageMode));
                            return;
                        }
                        else if (m_BeckyPlayerIndex != -1 || m_BossPlayerIndex != -1 )
                        {
                            bool plus = false;
                            PlayerIndex temp = PlayerIndex.One;
                            // is_press fills temp with the pad that pressed. Either A or X from
                            // any pad may join, and Draw shows both buttons for the free side in
                            // this state.
                            if (GamePadControlList.is_press(Buttons.A, ref temp))
                                plus = true;
                            else if (GamePadControlList.is_press(Buttons.X, ref temp))
                                plus = true;

                            if (plus)
                            {
                                // A joining pad takes a free side only if the other side is not
                                // already using that pad, so one pad cannot hold both sides.
                                if (m_BeckyPlayerIndex == -1 && m_BossPlayerIndex != (int)temp)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    // Example: if the second side holds pad 0 and pad 2 presses A,
                                    // pad 2 is not pad 0, so m_BeckyPlayerIndex becomes 2.
                                    m_BeckyPlayerIndex = (int)temp;
                                }
                                else if (m_BossPlayerIndex == -1 && m_BeckyPlayerIndex != (int)temp)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    m_BossPlayerIndex = (int)temp;
                                }
                            }

                            if (GamePadControlList.is_press(Buttons.B, ref temp))
                            {
                                // A side that backed out of ready on this frame keeps its pad, so
                                // one B press does not also drop the player.
                                if (m_BeckyPlayerIndex == (int)temp && !BeckyCancel)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_10);
                                    // Dropping a side returns at once, so only one side can leave
                                    // per frame.
                                    m_BeckyPlayerIndex = -1;
                                    return;
                                }
                                else if (m_BossPlayerIndex == (int)temp && !BossCancel)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_10);
                                    m_BossPlayerIndex = -1;
                                    return;
                                }
                            }

                        }
                        else if (m_BeckyPlayerIndex == -1 || m_BossPlayerIndex == -1)
                        {
                            // Reached only when no pad has joined. A claims the first side, X
                            // claims the second, and B leaves for the main menu; these match the A
                            // and X icons Draw shows on each side before anyone joins.
                            PlayerIndex temp = PlayerIndex.One;
                            if (GamePadControlList.is_press(Buttons.A, ref temp))
                            {
                                if (m_BeckyPlayerIndex == -1)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    m_BeckyPlayerIndex = (int)temp;
                                    return;
                                }
                            }
                            else if (GamePadControlList.is_press(Buttons.X, ref temp))
                            {
                                if (m_BossPlayerIndex == -1)
                                {
                                    ActionGame.GameSound.PlayCue(SoundTrack.se_04);
                                    m_BossPlayerIndex = (int)temp;
                                    return;
                                }
                            }
                            else if (GamePadControlList.is_press(Buttons.B, ref temp))
                            {
                                ActionGame.GameSound.PlayCue(SoundTrack.se_10);

                                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                                return;
                            }
                        }
                    }
                }
                else if (Application.StageMode == StageMode.Gallery)
                {
                    PlayerIndex temp = PlayerIndex.One;
                    // In the gallery, B from any pad returns to the main menu.
                    if (GamePadControlList.is_press(Buttons.B, ref temp))
                    {
                        ActionGame.GameSound.PlayCue(SoundTrack.se_10);

                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                    }
                    else if (Application.Scene.IsEditMode)
                    {
                        if (GamePadControlList.is_press(Buttons.Y, ref temp))
                        {
                            // In edit mode, Y saves the current edit parameters under the actor's
                            // avatar ID, then leaves for the main menu.
                            Application.EditMode.store_edit_params(Application.m_editParams[m_myActor.AvatarID]);

                            ActionGame.GameSound.PlayCue(SoundTrack.se_04);

                            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                        }
                    }
                }
            }
        }

        public void draw_heart(ref Matrix mat)
        {
            if (m_heartMark != null)
            {
                // The caller's matrix places the heart. The skeleton is re-posed and copied for
                // rendering before the merged mesh is drawn with the front camera.
                m_heartMark.Matrix = mat;
                m_heartMark.Skeleton.calc_skeleton(0f);
                m_heartMark.Skeleton.copy_for_render();
                // Shadow factor is set to 0 for the heart draw and then put back, so later draws
                // keep their shadows.
                float temp = LaGraphic.m_ShadowFactor.Value;
                LaGraphic.m_ShadowFactor.Value = 0;
                m_heartMark.AttachContext.render_merge_mesh(Application.Scene.FrontCamera, m_heartMark.Skeleton);
                LaGraphic.m_ShadowFactor.Value = temp;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw scales its time the same way Update does, so the effects drawn here advance in
            // step with the scene.
            float elapsedTime = Application.Scene.SceneSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (Application.Scene.IsDemoPlay)
            {
                elapsedTime = Application.Scene.SceneSpeed * (1 / 60.0f);
            }

            // Shadow mapping is switched on at the start of every draw.
            ShadowMap.IsEnable = true;
            SpriteBatch sprite = LaGraphic.SpriteBatch;

            fpsCounter.SampleFrames++;

            // ワーク化するとアニメの立ち上がりが遅くなるのでサブ画面を作って直接ぼかさない
            RestoreRenderStates();
            //サブ画面使用時にエフェクトの更新をする
            if (LaGraphic.SnapShotRenderRegion.Valid)
            {
                // When the snapshot region is valid, the scene is first drawn into it with its own
                // camera and a white clear.
                LaGraphic.SnapShotRenderRegion.start_draw_region(Application.Scene.ActiveCamera, Color.White);
                Application.draw_scene(LaGraphic.SnapShotRenderRegion.Camera, elapsedTime);
                LaGraphic.SnapShotRenderRegion.end_draw_region();
            }

            // prev_draw_actor runs between wait_for_update and start_update_avatar, so it does not
            // run while an avatar update is in progress.
            ActorUpdator.wait_for_update();

            Application.prev_draw_actor(elapsedTime);

            ActorUpdator.start_update_avatar();

            // Bloom is visible only when both the bloom switch and the post-effect switch are on.
            Application.Bloom.Visible = Application.m_bloomEffectEnable.Value && Application.m_postEffectEnable.Value;
            // Bloom reads the region texture as its alpha source, so it must be rendered into
            // before bloom is drawn.
            Application.Bloom.AlphaTexture = m_renderRegion.Texture;

            if (Application.m_postEffectEnable.Value)
            {
                // With post effects on, the scene goes into the full-screen region (cleared
                // black), and the passes below read that texture. The order is desaturate, then
                // refraction, then bloom.
                m_renderRegion.start_draw_region(Application.Scene.ActiveCamera, Color.Black);
                Application.draw_application(elapsedTime);
                m_renderRegion.end_draw_region();

                if (Application.m_refractionEffectEnable.Value)
                {
                    // The displacement region is cleared to gray and receives the dead effect
                    // (inside its own sprite batch) and the track effect.
                    m_refractionRR.start_draw_region(Application.Scene.ActiveCamera, Color.Gray);
                    sprite.Begin();
                    Application.Scene.DeadEffect.render(Application.Scene.ActiveCamera, sprite, m_refractionRR);
                    sprite.End();
                    Application.Scene.TrackEffect.render(Application.Scene.ActiveCamera, sprite, m_refractionRR);

                    m_refractionRR.end_draw_region();
                }

                if (Application.m_saturateEffectEnable.Value)
                {
                    // Opaque blending makes the full-screen quad replace what is behind it; the
                    // colour argument passes m_saturateColor to the shader as the tint.
                    sprite.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                    m_desaturateEffect.CurrentTechnique.Passes[0].Apply();
                    sprite.Draw(m_renderRegion.Texture, LaGraphic.ScreenRect, Application.m_saturateColor.Value);

                    sprite.End();
                }

                if (Application.m_refractionEffectEnable.Value)
                {
                    // The displacement texture is bound before the region is restarted, and the
                    // refraction result is drawn back into m_renderRegion, so bloom below reads
                    // the refracted image.
                    m_refractionEffect.Parameters["DisplacementTexture"].SetValue(m_refractionRR.Texture);
                    // The refraction pass reads the old scene texture while drawing back into the
                    // same region.
                    Texture2D savetex = m_renderRegion.Texture;            

                    m_renderRegion.start_draw_region(Application.Scene.ActiveCamera, Color.Black);
                    sprite.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                    m_refractionEffect.CurrentTechnique.Passes[0].Apply();
                    sprite.Draw(savetex, LaGraphic.ScreenRect, Color.White);
                    sprite.End();
                    m_renderRegion.end_draw_region();
                }

                if (Application.m_bloomEffectEnable.Value)
                {
                    // Bloom takes the region texture as its source after the other passes.
                    Application.Bloom.Draw(elapsedTime, m_renderRegion.Texture);
                }
            }
            else
            {
                // Without post effects, the scene is drawn directly with no intermediate region.
                Application.draw_application(elapsedTime);
            }

            if (Application.Scene.VSMode)
            {
                // The overlay is drawn on the selection stage, and also on the frame when both
                // sides are ready, before the next stage loads.
                if (Application.CurrentStage == 0 || (m_BeckyReady && m_BossReady))
                {
                    sprite.Begin();

                    int central = LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2;

                    m_spCharaSelect.set_pos(central, 100);
                    m_spCharaSelect.set_scale(1.2f, 1.2f);
                    m_spCharaSelect.draw(ref sprite);

                    int start_y = 500;

                    // Example with a 1280-pixel back buffer: central is 640, so the first panel
                    // starts at x 314 and the second at x 776.
                    for (int i = 0; i < 2; i++)
                    {
                        // The two join panels sit 206 pixels left and 256 right of the screen
                        // centre, each moved left by 120.
                        int offset = central + (i == 0 ? -206 : 256) - 120;

                        if (i == 0 && m_BeckyPlayerIndex != -1)
                        {
                            Vector2 position = Vector2.Zero;
                            position.X = offset;
                            position.Y = start_y;
                            // Pad index 0 to 3 is shown as "Controller1" to "Controller4" with a
                            // 2-pixel border.
                            switch (m_BeckyPlayerIndex)
                            {
                                case 0:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller1", position, 2, 2);
                                    break;
                                case 1:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller2", position, 2, 2);
                                    break;
                                case 2:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller3", position, 2, 2);
                                    break;
                                case 3:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller4", position, 2, 2);
                                    break;
                            }

                            // A ready side shows only the decided mark. A side that is not ready
                            // shows the A icon with "Ready" above its label and the costume hint
                            // below it.
                            if (m_BeckyReady)
                            {
                                m_spReadyDecide.set_pos(offset, start_y - 50);
                                m_spReadyDecide.draw(ref sprite);
                            }
                            else
                            {
                                m_spButtonA40.set_pos(offset, start_y - 50);
                                m_spButtonA40.draw(ref sprite);
                                m_spReady.set_pos(offset + 40, start_y - 50);
                                m_spReady.draw(ref sprite);
                                m_spCostumeChange.set_pos(offset, start_y + 50);
                                m_spCostumeChange.draw(ref sprite);
                            }
                        }
                        else if (i == 1 && m_BossPlayerIndex != -1)
                        {
                            Vector2 position = Vector2.Zero;
                            position.X = offset;
                            position.Y = start_y;
                            switch (m_BossPlayerIndex)
                            {
                                case 0:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller1", position, 2, 2);
                                    break;
                                case 1:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller2", position, 2, 2);
                                    break;
                                case 2:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller3", position, 2, 2);
                                    break;
                                case 3:
                                    SpriteFontUtil.DrawStringBorder(sprite, SyriVo.Application.Font, "Controller4", position, 2, 2);
                                    break;
                            }

                            if (m_BossReady)
                            {
                                m_spReadyDecide.set_pos(offset, start_y - 50);
                                m_spReadyDecide.draw(ref sprite);
                            }
                            else
                            {
                                m_spButtonA40.set_pos(offset, start_y - 50);
                                m_spButtonA40.draw(ref sprite);
                                m_spReady.set_pos(offset + 40, start_y - 50);
                                m_spReady.draw(ref sprite);
                                m_spCostumeChange.set_pos(offset, start_y + 50);
                                m_spCostumeChange.draw(ref sprite);
                            }
                        }
                        else
                        {
                            // A free side shows "Press", the join buttons and "toJoin". Example
                            // with offset 314 and someone already joined: Press at 314, A at 400,
                            // X at 440, toJoin at 478. Before anyone joins, the left side shows
                            // only A and the right side only X.
                            m_spPress.set_pos(offset, start_y);
                            m_spPress.draw(ref sprite);
                            if (m_BeckyPlayerIndex != -1 || m_BossPlayerIndex != -1)
                            {
                                m_spButtonA40.set_pos(offset + 86, start_y);
                                m_spButtonA40.draw(ref sprite);

                                offset += 40;
                                m_spButtonX40.set_pos(offset + 86, start_y);
                                m_spButtonX40.draw(ref sprite);
                            }
                            else if (i == 0)
                            {
                                m_spButtonA40.set_pos(offset + 86, start_y);
                                m_spButtonA40.draw(ref sprite);
                            }
                            else
                            {
                                m_spButtonX40.set_pos(offset + 86, start_y);
                                m_spButtonX40.draw(ref sprite);
                            }
                            offset += 124;
                            m_spToJoin.set_pos(offset, start_y);
                            m_spToJoin.draw(ref sprite);
                        }
                    }
                    // The back prompt sits at fixed pixel coordinates (1000, 600), not relative to
                    // the screen width.
                    m_spBack.set_pos(1000, 600);
                    m_spBack.draw(ref sprite);

                    sprite.End();
                }
                else
                {
                    sprite.Begin();
                    // During the match, both face icons are drawn in one batch.
                    foreach (Sprite sp in m_vsFace)
                    {
                        sp.draw(ref sprite);
                    }
                    sprite.End();

                    // The hearts swing back and forth about Y by up to 30 degrees.
                    Matrix mat_s = Matrix.CreateRotationY(FloatUtil.sinf(m_totalTime) * 30f * LaGraphic.Deg2Rad);

                    List<Actor> actors = Application.Scene.VSModeActors;
                    // Heart scales ease each frame. Full hearts grow and empty ones shrink at 2
                    // per second, so a lost heart takes 0.5 seconds to vanish and a half heart
                    // eases toward 0.7.
                    for (int i = 0; i < actors.Count; i++)
                    {
                        int heart = Application.Scene.VSModeActors[i].HP / 2;
                        bool halfHeart = (Application.Scene.VSModeActors[i].HP % 2 == 1);
                        for (int j = 0; j < m_hpScaling[i].Length; j++)
                        {
                            if (j < heart)
                            {
                                m_hpScaling[i][j] = Math.Min(1f, m_hpScaling[i][j] + elapsedTime * 2.0f);
                            }
                            else if (j == heart && halfHeart != false)
                            {
                                // A half heart eases toward 0.7; full hearts grow and empty ones
                                // shrink at 2 units per second, clamped to 0 and 1.
                                m_hpScaling[i][j] = FloatUtil.to_near(m_hpScaling[i][j], 0.7f, elapsedTime * 2.0f);
                            }
                            else
                                m_hpScaling[i][j] = Math.Max(0f, m_hpScaling[i][j] - elapsedTime * 2.0f);
                        }
                    }

                    // Instance matrices are rebuilt from scratch each frame, so only slots with a
                    // scale above 0 are drawn.
                    m_heartInst.clear_inst_matrix();
                    Matrix heartMat = Matrix.Identity;

                    for (int h = 0; h < actors.Count; h++)
                    {
                        // The first actor uses Right as offset, so its hearts sit at negative X;
                        // the second uses Left. Example: the first actor's slot 0 is at X -6 and
                        // slot 11 at X -0.5, both 6.5 up.
                        Vector3 offset = Vector3.Zero;
                        if (h == 0)
                        {
                            offset = Vector3.Right;
                        }
                        else
                        {
                            offset = Vector3.Left;
                        }

                        for (int j = 0; j < m_hpScaling[h].Length; j++)
                        {
                            float scale = m_hpScaling[h][j];
                            if (scale > 0)
                            {
                                heartMat = mat_s;
                                // The X scale is half of Y and Z, so the instanced heart is
                                // squashed to half width in the same way as the heart model in
                                // LoadContent.
                                MatrixUtil.set_scale(ref heartMat, 0.9f * scale, 1.8f * scale, 1.8f * scale);
                                // Each side's hearts start 6 units out on its own side and step
                                // 0.5 units toward the middle per heart.
                                heartMat.Translation = Vector3.Up * 6.5f + -offset * 6 + offset * j * 0.5f;
                                m_heartInst.inst_matrix += heartMat;
                            }
                        }
                    }
                    // All hearts of both actors go out in one instanced draw with the front
                    // camera.
                    m_heartInst.DrawInstances(Application.Scene.FrontCamera, false);
                }
            }

            foreach (Actor actor in Application.Scene.Actors)
            {
                ActionControlPerson control = actor.ActionControl as ActionControlPerson;
                if (control != null)
                {
                    if (actor.IsActionControl && control.FlarePower > 0)
                    {
                        // The flare anchor is the point (1.26, 3, 0.4) in the space of bone
                        // "j_te_r", taken to world space with that bone's render matrix.
                        SkeletonNode bone = actor.Skeleton.find_node(@"j_te_r");
                        Vector3 pos = Vector3.Zero;
                        pos.X = 1.26f;
                        pos.Y = 3f;
                        pos.Z = 0.4f;
                        pos = Vector3.Transform(pos, bone.m_matForRender);
                        // Projects the point with the active camera. The X and Y that come back
                        // are used below as screen space from -1 to 1.
                        Vector3Util.conv3Dto2Dvis(ref pos, Application.Scene.ActiveCamera, 1.0f, 1.0f);
                        Vector2 new_pos = Vector2.Zero;
                        // Maps screen space from -1..1 to pixels, with Y flipped because screen
                        // pixels grow downward.
                        new_pos.X = ((pos.X + 1.0f) * 0.5f) * LaGraphic.graphics_device_manager.PreferredBackBufferWidth;
                        new_pos.Y = ((-pos.Y + 1.0f) * 0.5f) * LaGraphic.graphics_device_manager.PreferredBackBufferHeight;
                        // Example: a projected X of 0 lands at half the back buffer width, and a Y
                        // of 1 lands at the top row.
                        m_flareDraw.Draw(elapsedTime, new_pos, control.FlarePower);
                    }
                }
            }

            if (Application.Scene.IsDemoPlay)
            {
                sprite.Begin();
                // Demo play draws only the score highlights and the DEMO banner, with no lives,
                // coins or timers.
                Application.Scene.ScoreDisp.render(Application.Scene.ActiveCamera, sprite);

                m_spDEMO.set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2, 350);
                m_spDEMO.set_scale(1.5f, 1.5f);
                Color color = Color.White;
                // The alpha follows sin(2t) * 127 + 127, so it runs from 0 to 254 and back about
                // every 3.14 seconds of m_totalTime.
                color.A = (byte)(FloatUtil.sinf(m_totalTime * 2) * 127f + 127f);
                m_spDEMO.color = color;
                m_spDEMO.draw(ref sprite);

                sprite.End();
            }
            else
            {
                sprite.Begin();
                // The application sprites are drawn first. The HUD that follows goes into the same
                // batch, which ends once after the gallery or play-mode block.
                Application.draw_sprite(sprite);

                if (Application.StageMode != StageMode.Gallery)
                {
                    // Lives are shown in every play mode except Free, where misses do not cost
                    // lives.
                    if (Application.StageMode != StageMode.Free)
                    {
                        Sprite sp = Application.BeckyFaceIcon;
                        if (sp != null)
                        {
                            sp.set_pos(100.0f, 100.0f);
                            sp.draw(ref sprite);
                        }

                        // Example with 12 lives: the start X moves from 166 to 202, then to 238
                        // for two digits. "2" is drawn at 238 and "1" at 202.
                        float size = 1f;
                        Vector2 offset = Vector2.Zero;
                        offset.X = 166;
                        offset.Y = 116;
                        m_spBeckyNum[10].pos = offset;
                        m_spBeckyNum[10].set_scale(size, size);
                        m_spBeckyNum[10].draw(ref sprite);

                        int numBecky = Application.Scene.NumBecky;
                        // The lives number is drawn right to left from the last digit; a two-digit
                        // count first shifts the start one digit width right. The do loop draws a
                        // single 0 when the count is 0.
                        offset.X += 36;
                        if (numBecky >= 10)
                            offset.X += 36;

                        do
                        {
                            int mod = numBecky % 10;
                            m_spBeckyNum[mod].pos = offset;
                            m_spBeckyNum[mod].set_scale(size, size);
                            m_spBeckyNum[mod].draw(ref sprite);
                            offset.X -= 36;
                            numBecky /= 10;

                        } while (numBecky > 0);
                    }



                    //金貨表示
                    //デカ
                    float scaleG = 0.8f;
                    Vector2 offsetG = Vector2.Zero;
                    offsetG.X = 100;
                    // Example for 123 gold coins: the icon is at (100, 170), the extra glyph at
                    // (138.4, 178), and the digits step 24 pixels leftward from 215.2, so 3, 2 and
                    // 1 land at 215.2, 191.2 and 167.2.
                    offsetG.Y = 178 - 10 * scaleG;
                    m_spCoinMarkG.pos = offsetG;
                    m_spCoinMarkG.set_scale(scaleG, scaleG);
                    m_spCoinMarkG.draw(ref sprite);

                    offsetG.X += 48 * scaleG;
                    offsetG.Y += 10 * scaleG;
                    m_spBeckyNum[10].pos = offsetG;
                    m_spBeckyNum[10].set_scale(scaleG, scaleG);
                    m_spBeckyNum[10].draw(ref sprite);

                    int numCoinG = Application.Scene.CoinNumG;
                    offsetG.X += 36 * scaleG;
                    // The coin counts start further right for two or three digits, 30 pixels
                    // (scaled) per extra digit, then draw from the last digit backward.
                    if (numCoinG >= 100)
                        offsetG.X += 60 * scaleG;
                    else if (numCoinG >= 10)
                        offsetG.X += 30 * scaleG;
                    do
                    {
                        int mod = numCoinG % 10;
                        m_spBeckyNum[mod].pos = offsetG;
                        m_spBeckyNum[mod].set_scale(scaleG, scaleG);
                        m_spBeckyNum[mod].draw(ref sprite);
                        offsetG.X -= 30 * scaleG;
                        numCoinG /= 10;

                    } while (numCoinG > 0);

                    //小さ
                    float scaleS = 0.8f;
                    // The silver coin count uses the same layout and scale as gold, 44 pixels
                    // lower.
                    Vector2 offsetS = Vector2.Zero;
                    offsetS.X = 100;
                    offsetS.Y = 222 - 10 * scaleS;
                    m_spCoinMarkS.pos = offsetS;
                    m_spCoinMarkS.set_scale(scaleS, scaleS);
                    m_spCoinMarkS.draw(ref sprite);

                    offsetS.X += 48 * scaleS;
                    offsetS.Y += 10 * scaleS;
                    m_spBeckyNum[10].pos = offsetS;
                    m_spBeckyNum[10].set_scale(scaleS, scaleS);
                    m_spBeckyNum[10].draw(ref sprite);

                    int numCoinS = Application.Scene.CoinNumS;
                    offsetS.X += 36 * scaleS;
                    if (numCoinS >= 100)
                        offsetS.X += 60 * scaleS;
                    else if (numCoinS >= 10)
                        offsetS.X += 30 * scaleS;

                    do
                    {
                        int mod = numCoinS % 10;
                        m_spBeckyNum[mod].pos = offsetS;
                        m_spBeckyNum[mod].set_scale(scaleS, scaleS);
                        m_spBeckyNum[mod].draw(ref sprite);
                        offsetS.X -= 30 * scaleS;
                        numCoinS /= 10;

                    } while (numCoinS > 0);

                }
                else
                {
                    // The gallery HUD has only the edit-mode strings with the Done prompt, and the
                    // Back prompt.
                    if (Application.Scene.IsEditMode)
                    {
                        Application.EditMode.draw_string(sprite);

                        m_spDone.set_pos(1000, 550);
                        m_spDone.draw(ref sprite);
                    }

                    m_spBack.set_pos(1000, 600);
                    m_spBack.draw(ref sprite);
                }

                if (Application.StageMode != StageMode.Gallery)
                {
                    // Every actor driven by an ActionControlSame draws its remaining time through
                    // draw_time_attack.
                    foreach (Actor actor in Application.Scene.Actors)
                    {
                        ActionControlSame controlSame = actor.ActionControl as ActionControlSame;

                        if (controlSame != null)
                        {
                            Application.draw_time_attack(controlSame.LeftTime);
                        }
                    }
                    //------------------
                    //最高記録表示
                    //------------------
                    float best = m_bestTime;
                    // The record row appears only once a best time above 0 has been stored for
                    // this mode and stage.
                    if (best > 0)
                    {
                        Vector2 scorePosition = Vector2.Zero;
                        int offsetX = 420;
                        scorePosition.X = offsetX;
                        scorePosition.Y = 60;

                        Application.draw_time_number(best, scorePosition, sprite, 0.8f);

                        scorePosition.X = 250;
                        scorePosition.Y = 80;
                        m_spStageRecord.pos = scorePosition;

                        m_spStageRecord.draw(ref sprite);

                    }

                    //------------------
                    //タイムボーナス表示
                    //------------------
                    if (m_timeBonusMessage != null)
                    {
                        // The panel is anchored at x 1150: the game-time label at y 250, its unit
                        // 70 lower, the bonus label at y 400 and its unit 70 below that. The
                        // values sit to the left, at x 924 and x 1000.
                        Vector2 scorePosition = Vector2.Zero;
                        int offsetX = 1150;
                        int offsetY = 250;
                        scorePosition.X = offsetX;
                        scorePosition.Y = offsetY;

                        m_spTB_GAME_TIME.pos = scorePosition;
                        m_spTB_GAME_TIME.draw(ref sprite);


                        int margin = 70;

                        scorePosition.X = offsetX;
                        scorePosition.Y += margin;

                        m_spTB_SEC.pos = scorePosition;
                        m_spTB_SEC.draw(ref sprite);

                        scorePosition.X = 924;
                        Application.draw_time_number(m_gameTimeValue, scorePosition, sprite, 1f);

                        offsetY = 400;

                        scorePosition.X = offsetX;
                        scorePosition.Y = offsetY;

                        m_spTB_TIME_BONUS.pos = scorePosition;
                        m_spTB_TIME_BONUS.draw(ref sprite);

                        scorePosition.X = offsetX;
                        scorePosition.Y += margin;

                        m_spTB_PTS.pos = scorePosition;
                        m_spTB_PTS.draw(ref sprite);

                        scorePosition.X = offsetX - 150;
                        // The bonus points are printed with the same number routine as times,
                        // using its default scale.
                        Application.draw_time_number(m_timeBonusValue, scorePosition, sprite);
                    }

                    // スコア表示
                    Application.draw_score(Application.Scene.SCORE, sprite);

                    // 得点のハイライト表示描画
                    Application.Scene.ScoreDisp.render(Application.Scene.ActiveCamera, sprite);
                }
                sprite.End();
            }

            // Render states are reset after the sprite batches, so the next frame's 3D drawing
            // starts from the same states.
            RestoreRenderStates();

            if (TransitionPosition > 0)
            {
                // TransitionPosition above 0 means the screen is still coming on or going off. The
                // fade amount is 255 minus TransitionAlpha.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }

            // The stopwatch restarts at the end of each draw, so it measures the time from the end
            // of one frame's drawing.
            m_swDrawBlank.Reset();
            // The stopwatch is restarted at the very end of each Draw.
            m_swDrawBlank.Start();
        }

        private Stopwatch m_swDrawBlank = new Stopwatch();
        /// <summary>
        /// Loaded in LoadContent; the flare renderer and the two heart models are used by Draw and
        /// draw_heart.
        /// </summary>
        private FlareDraw m_flareDraw;
        private Actor m_heartMark;
        private InstancedModel m_heartInst;
        /// <summary>
        /// Two entries each, index 0 for the first VS side and 1 for the second, matching the order
        /// in VSModeActors.
        /// </summary>
        private Sprite[] m_vsFace;
        private Sprite[] m_vsWon;
        /// <summary>
        /// Twelve heart slots per VS side. Both LoadContent and Draw loop over this length, so an
        /// HP value that needs more hearts is cut off at 12.
        /// </summary>
        private float[][] m_hpScaling = new float[][] {new float[12],new float[12]};

        private String[] m_vsCount;

        /// <summary>
        /// レンダリングステートを初期化する
        /// </summary>
        private void RestoreRenderStates()
        {
            // Called at the start and end of Draw. Every state is assigned in full, so whatever
            // sprite batches or effects left behind is replaced.
            GraphicsDevice device = LaGraphic.graphics_device;
            // Depth on, alpha test and blending off, counter-clockwise culling and wrapping
            // sampler 0 are set before and after the scene is drawn so sprite drawing does not
            // leak state into it.
            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            device.SamplerStates[0] = SamplerState.LinearWrap;
        }
        public override void ExitScreen()
        {
            // m_cueBGM is null if LoadContent never started a track, hence the check.
            if (m_cueBGM != null)
            {
                // The music is stopped when the screen exits, so it does not keep playing into the
                // next screen.
                m_cueBGM.Stop();
            }
            // The base exit runs after the music stops, which starts the off transition.
            base.ExitScreen();
        }

        #endregion
    }
}
