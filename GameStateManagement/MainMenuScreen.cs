/*
 * Runs the title and main menu screen: on the first construction it shows a logo sequence while
 * two background threads load the cube map, stage data, actors and models, then builds the menu,
 * plays the title music, orbits the camera and starts a demo after 30 seconds without input.
 * Update decides the phase through the flags m_isNowLoad and m_isFirstFrame, and Draw reads the
 * same flags to pick what to render and how much to fade. Static fields and s_firstInit survive
 * across instances, so a later construction, after returning from gameplay, skips loading and only
 * resets the scene. Menu handlers share Application state: they set the player's pad and camera
 * index, then hand off to LoadingScreen or push dialogs, and Save and Load first need a
 * StorageComponent in Application.Storage.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ActionGame;
using LaSys;
using LaSys.Composition;
using LaSys.Device;
using SyriVo;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// The display actors are static so they are built once by create_logo and reused by every
        /// later instance; Draw checks m_logoActor for null to tell whether that has happened yet.
        /// </summary>
        static Actor m_logoActor = null;
        static Actor m_copyrightActor = null;
        static Actor m_stageMOJI = null;
        static Actor m_stageMark = null;
        static Actor m_stageMarkSel = null;
        /// <summary>
        /// Written in UnloadContent from the base class's selectedEntry, and reset to 0 when the
        /// trial ends.
        /// </summary>
        static int m_prevSelectedEntry = 0;
        /// <summary>
        /// Static demo counter: -1 until the first demo, then a random 0 to 4, then one higher for
        /// each later demo, so demos cycle through modes and stages across instances.
        /// </summary>
        static int m_demoRandom = -1;
        /// <summary>
        /// Set only by the constructor when returning to the menu; the first Update uses it to
        /// clear the previous game's scene, and Draw skips the cube map and logo while it is set.
        /// </summary>
        bool m_isSecondTime;
        /// <summary>
        /// Counts Update frames spent in the loading phase.
        /// </summary>
        int m_countNowLoad4;
        System.Threading.Thread m_updateThread;
        System.Threading.Thread m_updateThread3;

        /// <summary>
        /// Used as the period divisor of the camera's vertical bob in Draw and as the cube map's
        /// scale in load_actors.
        /// </summary>
        const float MENU_TIME = 10f;
        /// <summary>
        /// Each stopwatch is restarted at the start of a load step and stopped at its end,
        /// bracketing the loading phases.
        /// </summary>
        Stopwatch m_stopWatch = new Stopwatch();
        Stopwatch m_stopWatch2 = new Stopwatch();
        Stopwatch m_stopWatch3 = new Stopwatch();
        Stopwatch m_stopWatch4 = new Stopwatch();

        /// <summary>
        /// Seconds the menu has been active with no guide shown; drives the camera orbit, logo
        /// animation and the 30 second demo timeout.
        /// </summary>
        float m_time = 0;
        float m_timeMark;
        float m_menuTime;
        /// <summary>
        /// Advances by a fixed 1/60 each Update, whatever the real frame time, and times the logo
        /// sequence in Draw.
        /// </summary>
        float m_logoTime;
        /// <summary>
        /// Fraction 0 to 1 of black laid over the frame during the logo sequence; computed in Draw,
        /// used at its end.
        /// </summary>
        float m_fadePower;
        /// <summary>
        /// The three volatile flags are cleared by the loader threads or read by them: m_isNowLoad1
        /// by load_actors when it finishes, m_isNowLoad3 by load_actors3, and m_isNowLoad stays set
        /// until Update sees all loading done.
        /// </summary>
        volatile bool m_isNowLoad = true;
        volatile bool m_isNowLoad1 = true;
        volatile bool m_isNowLoad3 = true;
        /// <summary>
        /// Cleared by Update once load_actors has finished and a ModelLoadList.process call on the
        /// game thread reports nothing left; load_actors3 keeps looping until this is false.
        /// </summary>
        bool m_isNowLoad4 = true;
        /// <summary>
        /// Means "first frame of the current phase": it is true on the first loading frame, set
        /// true again when loading ends so the menu setup runs once, then cleared.
        /// </summary>
        bool m_isFirstFrame = true;
        static Sprite m_spAStart = null;
        static Sprite m_spYHelp = null;
        static Sprite m_spOperation = null;
        static Sprite m_spNowLoading = null;
        /// <summary>
        /// Button sequence checked on the menu; each correct press advances m_urawazaCount and any
        /// other button restarts it.
        /// </summary>
        Buttons[] s_urawaza24 = new Buttons[] 
        {
            Buttons.LeftTrigger,
            Buttons.RightTrigger,
            Buttons.LeftShoulder,
            Buttons.RightShoulder,
            Buttons.LeftStick,
            Buttons.RightStick,
        };
        Buttons[] s_urawaza9 = new Buttons[] 
        {
            Buttons.LeftTrigger,
            Buttons.RightTrigger,
            Buttons.RightShoulder,
            Buttons.LeftShoulder,
        };
        Buttons[] s_urawaza17 = new Buttons[] 
        {
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.LeftShoulder,
            Buttons.RightShoulder,
        };
        /// <summary>
        /// Index of the next expected button in s_urawaza24; once it equals the array length the
        /// check stops.
        /// </summary>
        int m_urawazaCount;
        static int[] m_actorThread = { 3, };
        static int[] m_actorThread3 = { 5, };
        Sprite m_spSAYING;
        /// <summary>
        /// Alpha of the operation picture drawn below centre; Update lowers it toward 0 while the
        /// screen is not active and Draw skips the picture at 0.
        /// </summary>
        float m_dispOperation;
        /// <summary>
        /// Title music instance; Update starts a new one whenever it is null or has stopped, so the
        /// track repeats, and UnloadContent stops it.
        /// </summary>
        SoundEffectInstance m_cueBGM;
        /// <summary>
        /// True while the menu holds the Unlock Full Game entry, so Update can rebuild the menu
        /// once trial mode ends.
        /// </summary>
        bool m_existUnlockMenu;
        /// <summary>
        /// Set by the message box callback when the player asks for a new device; Update then shows
        /// the device selector and clears it.
        /// </summary>
        bool m_storageSelect;
        int m_idCube;

        /// <summary>
        /// False only before the first MainMenuScreen is built; every constructor sets it to true
        /// afterwards.
        /// </summary>
        static bool s_firstInit = false;   // static は他と違って１つしかない

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            // メニュー画面へジャンプしてきたときの処理
            if (s_firstInit)
            {
                // ローディング終了したので終わる
                m_isNowLoad = false;
                // With m_isNowLoad and m_isFirstFrame both false, Update goes straight to the menu
                // branch and skips create_logo, the loader threads and the menu setup already done
                // the first time.
                m_isFirstFrame = false;
                m_isSecondTime = true;    // ゲーム中から戻ってきた時の特別な仕事をする

                SyriVo.Application.reflesh_boss_costume();

                LaGraphic.ClearColor = Color.Black;
            }
            else
            {
                // The logo sequence starts on white; Draw switches the clear colour to black once
                // the logo part begins.
                LaGraphic.ClearColor = Color.White;
            }

            s_firstInit = true;
            m_urawazaCount = 0;
        }

        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Turns off actor updating while the menu owns the scene.
            ActorUpdator.Enable = false;
            LaGraphic.Random = new Random();

            // VSMenuEntrySelected and the gallery and edit entries store the current stage in
            // VSModeStage before leaving, so coming back from VS mode restores the stage the
            // player had.
            if (Application.StageMode == StageMode.VSMode && Application.VSModeStage > 0)
            {
                Application.CurrentStage = Application.VSModeStage;
            }

            base.LoadContent();

            // Sound is stopped after base.LoadContent so nothing from the previous screen keeps
            // playing; the title music is started later by Update.
            GameSound.StopAll();
        }

        public override void UnloadContent()
        {
            GameSound.SoundManager.StopSound(m_cueBGM);

            // Keeps the cursor position in a static so it outlives this instance.
            m_prevSelectedEntry = selectedEntry;
            
            base.UnloadContent();
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each launch handler points the camera and the player actor at the pad of the player
            // who chose the entry before handing off to LoadingScreen; Play Game goes to stage
            // selection rather than straight into a game.
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new StageSelectMenuScreen());
        }

        void PracticeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Starts a game in Practice mode using the current stage settings.
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(StageMode.Practice));
        }

        void ExtraMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Starts a game in ExtraMode.
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(StageMode.ExtraMode));
        }

        void VSMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            // The stage is remembered in VSModeStage so LoadContent can put CurrentStage back when
            // the menu loads again in VS mode.
            Application.VSModeStage = Application.CurrentStage;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(StageMode.VSMode));
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Pushes the help screen over the menu without a loading screen or a sound cue.
            ScreenManager.AddScreen(new HelpMenuScreen(), e.PlayerIndex);
        }

        void GalleryMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            Application.VSModeStage = Application.CurrentStage;
            // Gallery and Character Edit both start StageMode.Edit; they differ only in
            // IsEditMode, false here and true for Character Edit, and both clear IsDemoPlay left
            // over from a demo.
            Application.Scene.IsDemoPlay = false;
            Application.Scene.IsEditMode = false;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(StageMode.Edit));
        }

        void CharaEditMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameSound.PlayCue(SoundTrack.Se_ok);
            Application.Scene.GameCamera.PlayerIndex = e.PlayerIndex;
            Application.VSModeStage = Application.CurrentStage;
            Application.Scene.IsDemoPlay = false;
            Application.Scene.IsEditMode = true;
            Application.Scene.PlayerActor.GamePad = GamePadControlList.get_game_pad(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(StageMode.Edit));
        }

 
        void UnlockMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The player who chose Unlock becomes the controlling player of this screen.
            ControllingPlayer = e.PlayerIndex;

            bool liveOpen = false;
            // Every signed in gamer is checked; the marketplace opens for the one whose pad index
            // matches the chooser and who is signed in to Live, and if none matches a message box
            // is shown instead.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                // check to make sure the guy unlocking the game is in fact the same
                // gamer that is viewing the menus.
                if (gamer.PlayerIndex == e.PlayerIndex && gamer.IsSignedInToLive)
                {
                    Guide.ShowMarketplace(e.PlayerIndex);
                    liveOpen = true;
                }
            }

            if (!liveOpen)
            {
                // Popup a messagebox indicating that to unlock the game you
                // should use the guide (which ashamedly doesn't show up yet in 
                // the simulator)
                MessageBoxScreen message = new MessageBoxScreen("You need a LIVE profile with\npurchase permissions to unlock this game.", false);
                ScreenManager.AddScreen(message, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Event handler for when the Save menu entry is selected.
        /// </summary>
        void SaveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Without a storage component the handler only creates one, hooks its DeviceSelected
            // event and shows the device selector, then returns; the player picks Save again to
            // get the confirmation. If the selector is not shown the component is disposed so the
            // next attempt starts over.
            if (SyriVo.Application.Storage == null)
            {
                SyriVo.Application.Storage = new SyriVo.StorageComponent();
                SyriVo.Application.Storage.DeviceSelected += new Action<bool>(Storage_DeviceSelected);
                if (!SyriVo.Application.Storage.ShowStorageDeviceSelector(null))
                {
                    SyriVo.Application.Storage.Dispose();
                    SyriVo.Application.Storage = null;
                }
                return;
            }

            // Saving runs only after the player accepts this confirmation box.
            MessageBoxScreen confirmSaveMessageBox = new MessageBoxScreen("Are you sure you want to save this game?");

            confirmSaveMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmSaveMessageBoxAccepted);
            ScreenManager.AddScreen(confirmSaveMessageBox, e.PlayerIndex);
        }

        void ConfirmSaveMessageBoxAccepted(object sender, PlayerIndexEventArgs playerIndex)
        {
            // Copies the progress kept in the shared Application state and the player actor into
            // one save record.
            StrageSaveData data = new StrageSaveData();
            data.CurrentStage = SyriVo.Application.m_currentStage;
            data.ClearedStage = SyriVo.Application.m_clearedStage;
            data.HiScore = SyriVo.Application.m_hiScore;
            data.BestTime = SyriVo.Application.m_bestTime;
            data.ModeBestTime = SyriVo.Application.m_modeBestTime;
            data.TotalPlayTime = Application.m_timeAttack.Elapsed;
            data.HaveAvatar = Application.Scene.PlayerActor.HaveAvatar;
            data.HaveDokuro = Application.Scene.PlayerActor.HaveDokuro;
            // True exactly when the preferred back buffer height is 720, so a 720 line mode is
            // saved as wide.
            data.DisplayModeWide = LaGraphic.graphics_device_manager.PreferredBackBufferHeight == 720 ? true : false;
            data.AvatarID = Application.Scene.PlayerActor.AvatarID;
            data.IsKillerHint = Application.m_isKillerHint;
            data.IsHeartHint = Application.m_isHeartHint;
            data.EditParams = Application.m_editParams;

            StorageComponent storage = Application.Storage;

            try
            {
                // Open a storage container.
                using (StorageContainer container = storage.OpenContainer("BeckyAdventure"))
                {
                    // Get the path of the save game.
                    string filename = StorageComponent.GetStoragePath(container, "SaveDataFile1.xml");

                    // Save the data.
                    SettingsSerializer.SaveSaveData(filename, data);
                }

                MessageBoxScreen completedMessage = new MessageBoxScreen("Save Completed.", false);
                ScreenManager.AddScreen(completedMessage, ControllingPlayer);
            }
            catch (System.IO.IOException)
            {
                // The file could not be written to the storage device, most likely because
                // the device was disconnected. Ask the player if they want to select a new
                // storage device or continue playing without saving.
                string message = "The storage device was disconnected. You can continue without a device, but you will not be able to save. Would you like to select a storage device?\n\n" +
                                 "If you only have one remaining storage device on the system, the device will be selected automatically.";
                // Button 0 is the "select new device" choice; SelectDeviceUsing reads the chosen
                // index when the box closes.
                List<string> list = new List<string>();
                list.Add("Yes. Select new device.");
                list.Add("No. Continue without device.");
                Guide.BeginShowMessageBox("Error", message, list, 0, MessageBoxIcon.Warning, new AsyncCallback(SelectDeviceUsing), null);
            }
            catch (ArgumentException ex)
            {
                // The file could not be saved, most likely because too many files
                // already exist. This could also happen if the file's path is
                // too long, or contains illegal characters.
                string message = ex.Message;
                // Argument errors show the exception text with a single OK button and no follow up
                // callback.
                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
            }
            catch (InvalidOperationException)
            {
                // This happens if the storage device was removed after the user selected a
                // storage device. You can handle the problem as you see fit.
                string message = "The storage device was disconnected. You can continue without a device, but you will not be able to save. Would you like to select a storage device?\n\n" +
                                 "If you only have one remaining storage device on the system, the device will be selected automatically.";
                // Same choice as for an IOException, with the same callback.
                List<string> list = new List<string>();
                list.Add("Yes. Select new device.");
                list.Add("No. Continue without device.");
                Guide.BeginShowMessageBox("Error", message, list, 0, MessageBoxIcon.Warning, new AsyncCallback(SelectDeviceUsing), null);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                string message= ex.Message;
                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
            }
            catch (Exception ex)
            {
                // Something else has happened while saving that is outside the scope of this
                // sample. This could be something like a corrupted save file or a problem
                // reading the content of the file.
                string message = ex.Message;
                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
            }
        }

        void SelectDeviceUsing(IAsyncResult iaSR)
        {
            // EndShowMessageBox returns the chosen button index, or null when the box was
            // dismissed; only index 0 asks for a new device.
            int? sel = Guide.EndShowMessageBox(iaSR);
            if (sel == 0)
            {
                // Only a flag is set here; Update shows the device selector on its next frame.
                m_storageSelect = true;
            }
            else
            {
                // Any other answer, including a dismissed box, drops the storage component and
                // rebuilds the menu, so the next Save or Load starts device selection again.
                if (SyriVo.Application.Storage != null)
                {
                    SyriVo.Application.Storage.Dispose();
                    SyriVo.Application.Storage = null;
                }

                menu_entry();
            }
        }

        void Storage_DeviceSelected(bool obj)
        {
            // When the event passes true the current storage component is disposed and the shared
            // reference cleared; with false it is kept.
            if (obj && (SyriVo.Application.Storage != null))
            {
                SyriVo.Application.Storage.Dispose();
                SyriVo.Application.Storage = null;
            }
        }


        /// <summary>
        /// Event handler for when the Load menu entry is selected.
        /// </summary>
        void LoadMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Same flow as Save: create a component and show the selector first, and return; the
            // confirmation appears on the next Load.
            if (SyriVo.Application.Storage == null)
            {
                SyriVo.Application.Storage = new SyriVo.StorageComponent();
                SyriVo.Application.Storage.DeviceSelected += new Action<bool>(Storage_DeviceSelected);
                if (!SyriVo.Application.Storage.ShowStorageDeviceSelector(null))
                {
                    SyriVo.Application.Storage.Dispose();
                    SyriVo.Application.Storage = null;
                }
                return;
            }

            MessageBoxScreen confirmLoadMessageBox = new MessageBoxScreen("Are you sure you want to load this game?");
            confirmLoadMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmLoadMessageBoxAccepted);
            ScreenManager.AddScreen(confirmLoadMessageBox, e.PlayerIndex);
        }

        void ConfirmLoadMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The load itself happens in CostumeLoadScreen, pushed over the menu after
            // confirmation.
            ScreenManager.AddScreen(new CostumeLoadScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// When the ESC key is pressed on the menu we ask if they really want to quit.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Also reached from the Exit menu entry, whose Selected event is wired to OnCancel in
            // menu_entry.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit this game?");
            confirmExitMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmExitMessageBoxAccepted);
            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// First loader thread body started by Update: it loads the cube map, particles, stage map,
        /// model effects, the editor and actors in that order, and clears m_isNowLoad1 only after
        /// all of it returns, which lets Update start checking whether loading is done.
        /// </summary>
        public void load_actors()
        {
            m_stopWatch.Reset();
            m_stopWatch.Start();

            m_stopWatch3.Reset();
            m_stopWatch3.Start();

            LaSys.CubeMap cbm = SyriVo.Application.Scene.CubeMap;
            cbm.Load(LaGraphic.ContentManager, "CubeXna01");
            // The cube map is turned a quarter turn, minus 90 degrees about Y, and scaled by
            // MENU_TIME, 10.
            Matrix mat2 = Matrix.CreateRotationY(-(float)Math.PI / 2f);
            MatrixUtil.set_scale(ref mat2, MENU_TIME);
            cbm.Matrix = mat2;

            ParticleExecute.ModelEffectPlayer = new ModelEffectPlayer();
            ParticleExecute.ModelEffectPlayer.init_particle(LaGraphic.ContentManager, SyriVo.Application.Scene.ActiveCamera);

            SyriVo.Application.init_stage_map(LaGraphic.ContentManager);
            SyriVo.Application.init_model_effect();

            SyriVo.Application.StageMapEditor.init(SyriVo.Application.Scene);

            // Actor and boss actor setup runs here, on the same thread, before init_actors2.
            load_actors4();

            SyriVo.Application.init_actors2(LaGraphic.ContentManager);

            m_stopWatch3.Stop();
            m_isNowLoad1 = false;

            m_stopWatch.Stop();
        }

        /// <summary>
        /// Second loader thread body: it keeps draining ModelLoadList until process reports nothing
        /// to do and the game thread has cleared m_isNowLoad4, so models queued while other loading
        /// runs are still handled. The empty body makes it a busy loop.
        /// </summary>
        public void load_actors3()
        {

            // モデルのロードが終わるまで増えたりしつづける可能性があるからwhile
            while (ModelLoadList.process() || m_isNowLoad4)
            {
            }

            // Clearing this is one of the conditions Update needs to leave the loading phase.
            m_isNowLoad3 = false;
        }

        public void load_actors4()
        {
            // m_stopWatch4 is stopped by Update on the first menu frame, so it spans from actor
            // loading to the end of loading.
            m_stopWatch4.Reset();
            m_stopWatch4.Start();

            SyriVo.Application.init_actors(LaGraphic.ContentManager);
            SyriVo.Application.init_actors_boss(LaGraphic.ContentManager);
        }

        /// <summary>
        /// Sets up the menu's lighting and the logo actors once loading is over, then turns the
        /// display back on; Update calls it on the first frame after loading.
        /// </summary>
        public void init_logo()
        {
            LaGraphic.Lights[0].Color = new Vector3(0.9f, 0.8f, 0.7f);
            LaGraphic.Lights[0].Dir = new Vector3(-1, 1f, 2f);
            LaGraphic.Lights[1].Color = new Vector3(0.6f, 0.7f, 0.8f);
            LaGraphic.Lights[1].Dir = new Vector3(1f, -1, -1);
            m_logoActor.AvatarID = 0;
            // The logo actor takes AvatarID 0 while the editor loads save0000, after create_logo
            // had used 1 with save0001.
            SyriVo.Application.ModelEditor.load("model/savedata/save0000", LaGraphic.ContentManager);

            foreach (AtModel model in m_logoActor.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }
            foreach (AtModel model in m_copyrightActor.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }
            foreach (AtModel model in m_stageMOJI.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }
            foreach (AtModel model in m_stageMark.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }
            foreach (AtModel model in m_stageMarkSel.AttachContext.m_aModel)
            {
                model.Visibility = true;
            }

            // All stage number models end up sharing one material: the first model seen keeps its
            // materials and gives Materials[0] to md, and every later model, across all ten digit
            // actors, has each of its materials replaced by md.
            MD_MaterialData md = null;
            foreach (Actor actor in m_stageNumActor)
            {
                foreach (AtModel model in actor.AttachContext.m_aModel)
                {
                    model.Visibility = true;
                    if (md == null)
                    {
                        md = model.Materials[0];
                    }
                    else
                    {
                        for (int i = 0; i < model.Materials.Length; i++)
                        {
                            model.Materials[i] = md;
                        }
                    }
                }
                // Each actor's mesh is merged again after its models were made visible and its
                // materials changed.
                actor.AttachContext.merge_mesh(actor.Skeleton);
            }
            m_logoActor.AttachContext.merge_mesh(m_logoActor.Skeleton);
            m_copyrightActor.AttachContext.merge_mesh(m_copyrightActor.Skeleton);
            m_stageMOJI.AttachContext.merge_mesh(m_stageMOJI.Skeleton);
            m_stageMark.AttachContext.merge_mesh(m_stageMark.Skeleton);
            m_stageMarkSel.AttachContext.merge_mesh(m_stageMarkSel.Skeleton);
            // Undoes the EDispMode.None set on the first loading frame.
            SyriVo.Application.DispMode = SyriVo.Application.EDispMode.Normal;
        }

        /// <summary>
        /// Builds the static display actors from models already held by the model editor; Update
        /// calls it on the first loading frame, before the loader threads start.
        /// </summary>
        public void create_logo()
        {
            AtModel l_cba01 = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/CBA_00");
            AtModel l_copyright = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/studio_drf00");
            AtModel l_stageMOJI = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/stageMOJI");
            AtModel l_stageMark = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/w_pantsBp2");       // 適当なモデル
            AtModel l_stageMarkSel = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/w_pantsBp2_sel");// 適当なモデル

            // When the CBA_00 model is found, save0001 is loaded into the editor and that model
            // shown.
            if (l_cba01 != null)
            {
                SyriVo.Application.ModelEditor.load("model/savedata/save0001", LaGraphic.ContentManager);
                l_cba01.Visibility = true;
            }

            // Each actor is built the same way: a prototype-only skeleton, the editor's
            // environment texture, the single model added and merged, position and scale set,
            // init_avater, then one skeleton pass copied for rendering.
            m_logoActor = new Actor("logo", SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
            m_logoActor.Skeleton = Skeleton.create_skeleton_proto_only();
            m_logoActor.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
            m_logoActor.AttachContext.add_model(l_cba01, m_logoActor.Skeleton);
            m_logoActor.AttachContext.merge_mesh(m_logoActor.Skeleton);
            m_logoActor.Position += Vector3.Up * 2f;
            m_logoActor.Scale = Vector3.One * 1.4f;
            m_logoActor.init_avater(LaGraphic.ContentManager);
            m_logoActor.Skeleton.calc_skeleton(0);
            m_logoActor.Skeleton.copy_for_render();
            m_logoActor.AvatarID = 1;

            m_copyrightActor = new Actor("copyright", SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
            m_copyrightActor.Skeleton = Skeleton.create_skeleton_proto_only();
            m_copyrightActor.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
            m_copyrightActor.AttachContext.add_model(l_copyright, m_copyrightActor.Skeleton);
            m_copyrightActor.AttachContext.merge_mesh(m_copyrightActor.Skeleton);
            m_copyrightActor.Position = Vector3.Zero;
            m_copyrightActor.Scale = Vector3.One * 5f;
            m_copyrightActor.init_avater(LaGraphic.ContentManager);
            m_copyrightActor.Skeleton.calc_skeleton(0);
            m_copyrightActor.Skeleton.copy_for_render();
            m_copyrightActor.AvatarID = 1;

            m_stageMOJI= new Actor("stageMOJI", SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
            m_stageMOJI.Skeleton = Skeleton.create_skeleton_proto_only();
            m_stageMOJI.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
            m_stageMOJI.AttachContext.add_model(l_stageMOJI, m_stageMOJI.Skeleton);
            m_stageMOJI.AttachContext.merge_mesh(m_stageMOJI.Skeleton);
            // The stage text and both marks start 10 units below the origin at 0.8 scale; Draw
            // later gives the stage text its own matrix.
            m_stageMOJI.Position -= Vector3.Up * 10;
            m_stageMOJI.Scale = Vector3.One * 1f*0.8f;
            m_stageMOJI.init_avater(LaGraphic.ContentManager);
            m_stageMOJI.Skeleton.calc_skeleton(0);
            m_stageMOJI.Skeleton.copy_for_render();

            m_stageMark = new Actor("stageMark", SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
            m_stageMark.Skeleton = Skeleton.create_skeleton_proto_only();
            m_stageMark.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
            m_stageMark.AttachContext.add_model(l_stageMark, m_stageMark.Skeleton);
            m_stageMark.AttachContext.merge_mesh(m_stageMark.Skeleton);
            m_stageMark.Position -= Vector3.Up * 10;
            m_stageMark.Scale = Vector3.One * 1f*0.8f;
            m_stageMark.init_avater(LaGraphic.ContentManager);
            m_stageMark.Skeleton.calc_skeleton(0);
            m_stageMark.Skeleton.copy_for_render();

            m_stageMarkSel = new Actor("stageMarkSel", SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
            m_stageMarkSel.Skeleton = Skeleton.create_skeleton_proto_only();
            m_stageMarkSel.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
            m_stageMarkSel.AttachContext.add_model(l_stageMarkSel, m_stageMarkSel.Skeleton);
            m_stageMarkSel.AttachContext.merge_mesh(m_stageMarkSel.Skeleton);
            m_stageMarkSel.Position -= Vector3.Up * 10;
            m_stageMarkSel.Scale = Vector3.One *1f*0.8f;
            m_stageMarkSel.init_avater(LaGraphic.ContentManager);
            m_stageMarkSel.Skeleton.calc_skeleton(0);
            m_stageMarkSel.Skeleton.copy_for_render();

            // Ten digit actors, stage0 to stage9, each built from the editor model with the same
            // number.
            m_stageNumActor = new Actor[10];
            for (int i = 0; i < 10; i++)
            {
                AtModel l_stageNum = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/stage" + i);
                Actor actor = new Actor("stage" + i, SyriVo.Application.Scene, -1, -1, @"model/gameobj", "");
                m_stageNumActor[i] = actor;
                actor.Skeleton = Skeleton.create_skeleton_proto_only();
                actor.AttachContext.EnvTex = SyriVo.Application.ModelEditor.AttachContext.EnvTex;
                actor.AttachContext.add_model(l_stageNum, actor.Skeleton);
                actor.AttachContext.merge_mesh(actor.Skeleton);
                actor.Position += Vector3.Up * 1f;
                actor.Scale = Vector3.One * 1f;
                actor.init_avater(LaGraphic.ContentManager);
                actor.Skeleton.calc_skeleton(0);
                actor.Skeleton.copy_for_render();
            }
        }

        static Actor[] m_stageNumActor;

        /// <summary>
        /// Rebuilds the menu entries from scratch, so calling it again after a trial ends or a
        /// storage failure cannot duplicate entries.
        /// </summary>
        public void menu_entry()
        {
            MenuEntries.Clear();

            Position = Vector2.UnitX * 150 + Vector2.UnitY * 100;

            MenuEntry playGameMenuEntry = new MenuEntry("Play Game", "MENU_START");
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            MenuEntries.Add(playGameMenuEntry);

            MenuEntry saveGameMenuEntry = new MenuEntry("Save", "MENU_SAVE");
            saveGameMenuEntry.Selected += SaveMenuEntrySelected;
            // In trial mode Save and Load stay in the list but cannot be chosen.
            if (Guide.IsTrialMode)
            {
                saveGameMenuEntry.Selectable = false;
            }
            MenuEntries.Add(saveGameMenuEntry);

            MenuEntry loadGameMenuEntry = new MenuEntry("Load", "MENU_LOAD");
            loadGameMenuEntry.Selected += LoadMenuEntrySelected;
            if (Guide.IsTrialMode)
            {
                loadGameMenuEntry.Selectable = false;
            }
            MenuEntries.Add(loadGameMenuEntry);

            MenuEntry optionsMenuEntry = new MenuEntry("Options", "MENU_HELP");
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            MenuEntries.Add(optionsMenuEntry);

            MenuEntry galleryEntry = new MenuEntry("Gallery", "MENU_GALLERY");
            galleryEntry.Selected += GalleryMenuEntrySelected;
            MenuEntries.Add(galleryEntry);

            MenuEntry chara_editEntry = new MenuEntry("Character Edit", "MENU_CHARACTER_EDITOR");
            chara_editEntry.Selected += CharaEditMenuEntrySelected;
            MenuEntries.Add(chara_editEntry);

            // The unlock entry exists only in trial mode, which is why Update rebuilds the menu
            // when trial mode ends.
            if (Guide.IsTrialMode)
            {
                MenuEntry unlockGameMenuEntry = new MenuEntry("Unlock Full Game", "MENU_UNLOCK_FULL_GAME");
                unlockGameMenuEntry.Selected += UnlockMenuEntrySelected;
                MenuEntries.Add(unlockGameMenuEntry);
                m_existUnlockMenu = true;
            }

            MenuEntry exitMenuEntry = new MenuEntry("Exit", "MENU_EXIT");
            exitMenuEntry.Selected += OnCancel;
            MenuEntries.Add(exitMenuEntry);

            // The cursor always starts on Play Game after a rebuild.
            selectedEntry = 0;
        }

        /// <summary>
        /// Picks the texture folder by the current culture: Japanese uses jaTex, every other
        /// language uses enTex.
        /// </summary>
        private string get_tex2d_picture(string s)
        {
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja")
            {
                return "jaTex/"+s;
            }
            else
            {
                return "enTex/"+s;
            }
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            m_menuTime += elapsed;
            m_logoTime += (float)(1.0 / 60.0);

            // The menu is rebuilt once, when trial mode has ended while the unlock entry is still
            // listed, and the rest of this frame is skipped.
            if (!Guide.IsTrialMode && m_existUnlockMenu)
            {
                m_existUnlockMenu = false;
                m_prevSelectedEntry = 0;
                menu_entry();
                return;
            }

            // Handles the request set by SelectDeviceUsing; if the selector cannot be shown, the
            // component is dropped and the frame ends early.
            if(m_storageSelect)
            {
                m_storageSelect = false;
                if (SyriVo.Application.Storage != null)
                {
                    if (!SyriVo.Application.Storage.ShowStorageDeviceSelector(this.ControllingPlayer))
                    {
                        SyriVo.Application.Storage.Dispose();
                        SyriVo.Application.Storage = null;
                        return;
                    }
                }
            }

            // Runs once after returning from gameplay: it empties the scene, rebuilds the menu,
            // restores sound volumes to 0.7 and stops the time attack stopwatch before the menu is
            // used again.
            if (m_isSecondTime)
            {
                Application.Scene.Actors.Clear();
                foreach (Actor actor in Application.Scene.StoredActors)
                {
                    actor.IsExist = false;
                }
                Application.Scene.reset_num_becky();

                menu_entry();

                SyriVo.Application.Scene.reset_item_ratio();

                m_isSecondTime = false;

                GameSound.StopAll();
                GameSound.SoundManager.SoundVolume = 0.7f;
                GameSound.SoundManager.BGMVolume = 0.7f;

                SyriVo.Application.m_timeAttack.Stop();

                System.GC.Collect();
            }

            // Loading phase: the SI camera and lights are reset every frame and the loaders are
            // started on the first frame; the phase ends when every loading flag is clear.
            if (m_isNowLoad)
            {

                Scene l_scene = Application.Scene;

                Camera sicamera = l_scene.SICamera;

                sicamera.m_pos = Vector3.Zero;
                // Both branches give 50, so the camera is 50 units out along Z in either display
                // mode.
                sicamera.m_pos.Z = LaGraphic.IsWide ? 50 : 50;

                sicamera.m_int = Vector3.Zero;
                sicamera.Fov = 60f;
                sicamera.calc_matrix();

                LaGraphic.Lights[0].Color = Vector3.One;
                LaGraphic.Lights[0].Dir = Vector3.Backward;
                LaGraphic.Lights[1].Color = Vector3.Zero;
                LaGraphic.Lights[1].Dir = Vector3.Forward;

                Operation.Visibility = false;

                // Runs once: display is turned off, the logo actors are built, both loader threads
                // start at highest priority and the sprites are created.
                if (m_isFirstFrame)
                {
                    SyriVo.Application.DispMode = SyriVo.Application.EDispMode.None;

                    SyriVo.Application.prev_draw_actor(elapsed);

                    // シーン構築中使うモデル
                    create_logo();

                    m_updateThread = new System.Threading.Thread(load_actors);
                    m_updateThread.Priority = ThreadPriority.Highest;
                    m_updateThread.Start();
                    m_updateThread3 = new System.Threading.Thread(load_actors3);
                    m_updateThread3.Priority = ThreadPriority.Highest;
                    m_updateThread3.Start();

                    Application.Scene.m_activeCameraID.Value = (int)Scene.CameraID.SICamera;
                    m_spSAYING = new Sprite("SAYING");
                    m_spAStart = new Sprite("AStart");
                    m_spYHelp = new Sprite("YHelp");
                    // The operation picture comes from the language folder chosen by
                    // get_tex2d_picture.
                    m_spOperation = new Sprite(LaGraphic.ContentManager.Load<Texture2D>(get_tex2d_picture("operation")), EScalePoint.LeftTop);
                    m_spNowLoading = new Sprite("NOW_LOADING");

                    m_stopWatch2.Start();

                    m_isFirstFrame = false;
                }

                m_countNowLoad4++;

                // On the tenth loading frame m_menuTime is set to MENU_TIME.
                if (m_countNowLoad4 == 10)
                {
                    m_menuTime = MENU_TIME;
                }

                bool isProcessed = false;
                // Models are also processed on the game thread once load_actors has finished; the
                // first call that finds nothing left clears m_isNowLoad4, which lets load_actors3
                // stop.
                if (!m_isNowLoad1)
                {
                    isProcessed = ModelLoadList.process();
                    if (!isProcessed)
                    {
                        m_isNowLoad4 = false;
                    }
                }

                // Loading ends only when both threads are done and this frame's process call found
                // no work; m_isFirstFrame is set again so the menu setup branch below runs once on
                // the next frame.
                if (!m_isNowLoad1 && !m_isNowLoad3 && !m_isNowLoad4 && !isProcessed)
                {
                    m_isNowLoad = false;
                    m_isFirstFrame = true;

                    m_logoActor.Visibility = false;
                    m_copyrightActor.Visibility = false;
                    m_stageMOJI.Visibility = false;
                    m_stageMark.Visibility = false;
                    m_stageMarkSel.Visibility = false;

                    m_updateThread = null;
                    m_updateThread3 = null;
                }
            }
            else
            {
                if (m_isFirstFrame)
                {
                    SyriVo.Application.init_actors_term();
                    m_stopWatch4.Stop();

                    m_stopWatch2.Stop();

                    init_logo();
                    m_logoActor.Visibility = true;
                    m_copyrightActor.Visibility = false;
                    m_stageMOJI.Visibility = true;
                    m_stageMark.Visibility = true;
                    m_stageMarkSel.Visibility = true;

                    LensFlareComponent.IsStrongFlare = true;

                    SyriVo.Application.Scene.Actors.Clear();
                    foreach (Actor actor in Application.Scene.StoredActors)
                    {
                        actor.IsExist = false;
                    }

                    m_isFirstFrame = false;

                    SyriVo.Application.Storage = new SyriVo.StorageComponent();
                    SyriVo.Application.Storage.DeviceSelected += new Action<bool>(Storage_DeviceSelected);
                    if (!SyriVo.Application.Storage.ShowStorageDeviceSelector(null))
                    {
                        SyriVo.Application.Storage.Dispose();
                        SyriVo.Application.Storage = null;
                    }

                    menu_entry();
                }
                // Restarting whenever the instance has stopped keeps the title track repeating.
                if (m_cueBGM == null || m_cueBGM.State == SoundState.Stopped)
                {
                    m_cueBGM = GameSound.Play(SoundTrack.Bgm_title);
                }
                // The idle timer pauses while another screen has focus or the guide is open;
                // m_timeMark keeps counting regardless.
                if (IsActive && !Guide.IsVisible)
                {
                    m_time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                m_timeMark += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (ScreenState != ScreenState.Active)
                {
                    m_dispOperation = Math.Max(0, m_dispOperation - (float)gameTime.ElapsedGameTime.TotalSeconds);
                }

                // After 30 idle seconds a demo starts. For example, a counter value of 3 gives
                // mode (3/2)%3 = 1, Normal, and stage 1+(3%2)*4 = 5; the next value, 4, gives mode
                // 2, Hard, and stage 1.
                if (IsActive && m_time > 30)
                {
                    if (m_demoRandom < 0)
                    {
                        m_demoRandom = LaGraphic.random.Next(5);
                    }
                    else
                    {
                        m_demoRandom++;
                    }
                    int stageMode = (m_demoRandom / 2) % 3;
                    switch (stageMode)
                    {
                        case 0:
                            Application.StageMode = StageMode.Easy;
                            break;
                        case 1:
                            Application.StageMode = StageMode.Normal;
                            break;
                        default:
                            Application.StageMode = StageMode.Hard;
                            break;
                    }
                    // The demo stage is always 1 or 5.
                    Application.CurrentStage = 1 + (m_demoRandom % 2) * 4;
                    Application.Scene.Score1UpEnable = false;
                    Application.Scene.IsDemoPlay = true;
                    Application.Scene.IsEditMode = false;

                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                       new GameplayScreen(Application.StageMode));
                }

                if (m_urawazaCount < s_urawaza24.Length)
                {
                    PlayerIndex pi = PlayerIndex.One;
                    // A press of the expected button advances the sequence; a press of any other
                    // button restarts it at 0. Completing all six sets NumBecky to 77.
                    if (GamePadControlList.is_press(s_urawaza24[m_urawazaCount], ref pi))
                    {
                        m_urawazaCount++;
                        if (m_urawazaCount == s_urawaza24.Length)
                        {
                            Application.Scene.NumBecky = 77;
                        }
                    }
                    else if (GamePadControlList.is_press_another(s_urawaza24[m_urawazaCount]))
                    {
                        m_urawazaCount = 0;
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            SpriteBatch batch = LaGraphic.SpriteBatch;
            Scene l_scene = Application.Scene;

            Camera camera = l_scene.SICamera;

            // 通常のデマンドキャストがある時はロード中にデマンドキャストしない
            if (!m_isNowLoad)
            {
                // After loading, the camera circles the origin once every 120 seconds of m_time
                // and bobs up and down by up to 5 units, sin(m_time/10)*5; it sits 30 units out on
                // wide displays and 40 otherwise.
                Matrix mat = Matrix.CreateRotationY(m_time * (float)Math.PI * 2 / 120);
                camera.m_pos = Vector3.Zero;
                camera.m_pos.Y = (float)Math.Sin(m_time / MENU_TIME) * 5f;
                camera.m_pos.Z = LaGraphic.IsWide ? 30 : 40;
                camera.m_pos = Vector3.TransformNormal(camera.m_pos, mat);

                camera.m_int = Vector3.Zero;
                camera.Fov = 60f;
                camera.calc_matrix();
            }

            if (!m_isNowLoad)
            {
                // ここは毎フレームプレヴィ描画して高速化
                SyriVo.Application.prev_draw_actor(elapsed);
            }

            // The clear uses the colour set on an earlier frame, so a change to ClearColor later
            // in this Draw shows only on the next frame.
            LaGraphic.graphics_device.Clear(LaGraphic.ClearColor);

            // Before create_logo has made the logo actor, the logo model is shown through the
            // model editor; create_logo gives the actor its AvatarID.
            if (m_logoActor == null)
            {
                AtModel l_cba01 = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/CBA_00");
                if (l_cba01 != null)
                {
                    m_logoActor?.AvatarID = 1;
                    SyriVo.Application.ModelEditor.load("model/savedata/save0001", LaGraphic.ContentManager);
                    l_scene.Actors.Clear();
                    foreach (Actor actor in Application.Scene.StoredActors)
                    {
                        actor.IsExist = false;
                    }
                    l_cba01.Visibility = true;
                    SyriVo.Application.Scene.CubeMap.Color = Vector3.One * 0.7f;
                    SyriVo.Application.Scene.CubeMap.Alpha = 1f;
                    SyriVo.Application.Scene.m_activeCameraID.Value = (int)Scene.CameraID.SICamera;
                }
                AtModel l_stageMOJI = SyriVo.Application.ModelEditor.AttachContext.find_model("gameobj/stageMOJI");
                if (l_stageMOJI != null)
                {
                    l_stageMOJI.Visibility = true;
                }
            }
            else
            {
            // During loading the logo's shape weights follow player one's thumbsticks; the right
            // stick's Y pulls weight 1 negative, so its push in either direction has the same
            // effect.
            if (m_isNowLoad)
            {
                GamePadControl gamepad = GamePadControlList.get_game_pad(PlayerIndex.One);

                foreach (AtModel model in m_logoActor.AttachContext.m_aModel)
                {
                    model.ShapeWeight.m_weight[1].Value = -Math.Abs(gamepad.CurrentState.ThumbSticks.Right.Y) * 1.7f;
                    model.ShapeWeight.m_weight[3].Value = gamepad.CurrentState.ThumbSticks.Left.Y * 0.1f;
                    model.ShapeWeight.m_weight[4].Value = Math.Abs(gamepad.CurrentState.ThumbSticks.Left.X);
                    model.ShapeWeight.m_weight[5].Value = (gamepad.CurrentState.ThumbSticks.Right.X + 1) * 0.5f;
                }
            }
            else
            {
                foreach (AtModel model in m_logoActor.AttachContext.m_aModel)
                {
                    // After loading the weights follow m_time; at m_time 0 they are weight1 0,
                    // weight2 0.15, weight3 0, weight4 0 and weight5 0.5.
                    model.ShapeWeight.m_weight[1].Value = -((float)Math.Sin(m_time) + 1) * 1.7f + 1.7f;
                        model.ShapeWeight.m_weight[2].Value = ((float)Math.Sin(m_time) + 1) * 1.7f * 0.5f - 0.7f;
                    model.ShapeWeight.m_weight[3].Value = (float)Math.Sin(m_time) * 0.1f;
                        model.ShapeWeight.m_weight[4].Value = Math.Abs((float)Math.Sin(m_time * 2)) * 0.5f;
                    model.ShapeWeight.m_weight[5].Value = ((float)Math.Sin(m_time * 3) + 1) * 0.5f;
                }
            }
                // The value simplifies to m_time*3, so it reaches 360 at 120 seconds, when the
                // camera also completes its circle.
                m_logoActor.Rot = Vector3.UnitY * m_time * (float)Math.PI * 2 * 180 / 120 / (float)Math.PI;
                m_logoActor.Skeleton.calc_skeleton(0);
                m_logoActor.Skeleton.copy_for_render();

                m_copyrightActor.Skeleton.calc_skeleton(0);
                m_copyrightActor.Skeleton.copy_for_render();

                if (m_stageMOJI != null)
                {
                    Matrix mat = Matrix.Identity;
                    // From the identity matrix Left is -X and Down is -Y, so the stage text sits
                    // at (-22.5, -9, 0) on wide displays and (-22.5, -12, 0) otherwise.
                    mat.Translation += mat.Left * 22.5f
                                     + mat.Down * (LaGraphic.IsWide ? 9 : 12);
                    m_stageMOJI.Matrix = mat;
                    m_stageMOJI.Skeleton.calc_skeleton(0);
                    m_stageMOJI.Skeleton.copy_for_render();
                }
            }

            // On the frame that comes back from gameplay, the cube map and the logo are not drawn.
            if (!m_isSecondTime)
            {
            if (!m_isNowLoad)
            {
                SyriVo.Application.Scene.CubeMap.Color = Vector3.One * 0.7f;
                SyriVo.Application.Scene.CubeMap.Alpha = 1f;
                SyriVo.Application.Scene.CubeMap.draw_cubemap(camera);
            }

            if (m_logoActor.Visibility)
            {
                Effect e = LaGraphic.attach_effect;
                LaGraphic.SAttachParamID l_id = LaGraphic.attach_param_id;
                e.Parameters[l_id.m_eyePos].SetValue(camera.m_pos);

                if (m_isNowLoad)
                {
                    float st = 1;
                    float ed = 4;

                    if (m_logoTime > ed)
                    {
                // 明暗ハッキリ
                LaGraphic.Lights[0].Color = Vector3.One;
                LaGraphic.Lights[0].Dir = Vector3.Backward;
                LaGraphic.Lights[1].Color = Vector3.Zero;
                LaGraphic.Lights[1].Dir = Vector3.Forward;
                LaGraphic.ClearColor = Color.Black;

                        m_logoActor.AttachContext.render_merge_mesh(camera, m_logoActor.Skeleton);
                    }
                    else
                    {
                SyriVo.Application.Scene.CubeMap.Color = Vector3.One * 1f;
                SyriVo.Application.Scene.CubeMap.Alpha = 1f;
                SyriVo.Application.Scene.CubeMap.draw_cubemap(camera);

                LaGraphic.Lights[0].Color = new Vector3(0.9f, 0.8f, 0.7f);
                LaGraphic.Lights[0].Dir = new Vector3(-1, 1f, 2f);
                LaGraphic.Lights[1].Color = new Vector3(0.6f, 0.7f, 0.8f);
                LaGraphic.Lights[1].Dir = new Vector3(1f, -1, -1);
                LaGraphic.ClearColor = Color.White;

                        m_copyrightActor.AttachContext.render_merge_mesh(camera, m_copyrightActor.Skeleton);
                    }

                    // The fade is full black until logoTime 1, opens linearly to 0 by 2, and
                    // closes again around 4. For example, logoTime 1.5 gives 0.5, 3.5 and 4.5 give
                    // 0.5, and 5 gives 0.
                    if (Math.Abs(m_logoTime - ed) < 1f)
                    {
                        m_fadePower = 1f - Math.Abs(m_logoTime - ed);
                    }
                    else
                    {
                        m_fadePower = 0;
                    }
                    if (m_logoTime < st)
                    {
                        m_fadePower = 1;
                    }
                    else if (m_logoTime < st + 1)
                    {
                        m_fadePower = st + 1 - m_logoTime;
                    }
                }
                else
                {
                    // After loading the fade is cleared and the logo drawn on black; the camera is
                    // then set to 50 out on wide displays or 70 otherwise with a 30 degree view,
                    // which holds for anything drawn later this frame until the orbit replaces it
                    // on the next Draw.
                    LaGraphic.ClearColor = Color.Black;
                    m_fadePower = 0;
                    m_logoActor.AttachContext.render_merge_mesh(camera, m_logoActor.Skeleton);
                    camera.m_pos = Vector3.Zero;
                    camera.m_pos.Z = LaGraphic.IsWide ? 50 : 70;

                    camera.m_int = Vector3.Zero;
                    camera.Fov = 30f;
                    camera.calc_matrix();
                }
            }
            }

            LaGraphic.SpriteBatch.Begin();

            if (!m_isSecondTime)
            {
                if (!m_isNowLoad)
                {
                    // The full strength operation picture is centred on screen only on the one
                    // frame between loading finishing and the menu setup.
                    if (m_isFirstFrame)
                    {
                        m_spOperation.set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2, LaGraphic.graphics_device_manager.PreferredBackBufferHeight / 2);
                        Color color = Color.White;
                        m_spOperation.color = color;
                        m_spOperation.draw(ref batch);
                    }
                }
            }
            if (!m_isNowLoad)
            {
                if (!m_isFirstFrame)
                {
                    if (m_dispOperation > 0)
                    {
                        // Later the picture is drawn 50 pixels below centre, its alpha being
                        // m_dispOperation times 255.
                        m_spOperation.set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth / 2, LaGraphic.graphics_device_manager.PreferredBackBufferHeight / 2 + 50);
                        Color color1 = Color.White;
                        color1.A = (byte)(m_dispOperation * 255);
                        m_spOperation.color = color1;
                        m_spOperation.draw(ref batch);
                    }
                }
            }

            if (m_isNowLoad || m_isFirstFrame)
            {
                Color color = Color.White;
                if (!m_isFirstFrame)
                {
                    // While loading, the NOW LOADING alpha follows the sine of total game seconds,
                    // sin(t)*127+127, between 0 and 254; on the setup frame it is fully opaque.
                    color.A = (byte)(Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 1000) * 127 + 127);
                }

                // 黒バックじゃないと表示せんわ
                if (LaGraphic.ClearColor == Color.Black)
                {
                    m_spNowLoading.color = color;
                    m_spNowLoading.set_pos(LaGraphic.graphics_device_manager.PreferredBackBufferWidth - 500, LaGraphic.graphics_device_manager.PreferredBackBufferHeight - 80);
                    m_spNowLoading.draw(ref batch);
                }
            }

            LaGraphic.SpriteBatch.End();

            if (!m_isNowLoad && !m_isFirstFrame)
            {
                // スクリーンが遷移するのを隠す（ので本当はフェードにするべきではない）
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
            else if (m_fadePower > 0)
            {
                // During the logo sequence the fade fraction is scaled to 0 to 255, so a fade of
                // 0.5 draws black at 127.
                ScreenManager.FadeBackBufferToBlack((int)(255 * m_fadePower));
            }

            base.Draw(gameTime);
        }
    }
}
