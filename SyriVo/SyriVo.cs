using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ActionGame;
using GameStateManagement;
using LaSys;

namespace SyriVo
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class SyriVo : Microsoft.Xna.Framework.Game
    {
        ScreenManager m_screenManager;
        LaSys.Composition.LensFlareComponent m_lensFlare;
        public static int m_stopCount = 0;

        /// <summary>
        /// The longest frame step allowed: 333333 ticks is about 1/30 s. Longer frames are clamped
        /// to it in Update, so actors never advance more than one 30 fps step at once.
        /// </summary>
        GameTime s_slowGameTime = new GameTime(
                                               TimeSpan.Zero, TimeSpan.FromTicks(333333));

        public SyriVo()
        {
            // The graphics manager is created first, because the settings below are written to the
            // manager it creates.
            LaGraphic.init_graphic(this);
            
            GraphicsDeviceManager gdm = LaGraphic.graphics_device_manager;
            Window.Title = "THE ADVENTURES OF CAPTAIN BECKY";

            // Replaces Content, so every Content.Load call, including the one in Initialize, reads
            // from the packed archive rather than loose files.
            ArcContentLoader arcCL = new ArcContentLoader(Content.ServiceProvider);
            arcCL.RootDirectory = "Content";
            arcCL.OpenPackedFile("arc.arc");
            LaGraphic.ContentManager = arcCL;
            Content = arcCL;

            // The cube map backgrounds use a separate plain ContentManager that reads from the
            // Content/BGCubemap folder, outside the archive.
            ContentManager bgCM = new Microsoft.Xna.Framework.Content.ContentManager(Services, "Content/BGCubemap");
            LaGraphic.ContentManagerBGCubemap = bgCM;

            // On exit, actors are released and the updater thread is ended (see SyriVoExit).
            this.Exiting += new EventHandler<EventArgs>(SyriVoExit);
            gdm.PreferredBackBufferWidth = 1280; // まずフルサイズを指定する
            gdm.PreferredBackBufferHeight = 720;
            gdm.IsFullScreen = false;
            gdm.SynchronizeWithVerticalRetrace = true;

            // Variable time step: Update receives the real frame time, which is then clamped to
            // s_slowGameTime.
            this.IsFixedTimeStep = false;
            // This must be attached before the device is created in Initialize, or the multisample
            // settings would not apply to it.
            gdm.PreparingDeviceSettings += graphics_PreparingDeviceSettings;
            LaSys.Device.KeyboardControl.init();

            this.Components.Add(new GamerServicesComponent(this));

            m_screenManager = new ScreenManager(this);
            this.Components.Add(m_screenManager);

            m_screenManager.AddScreen(new BackgroundScreen(), null);

            m_screenManager.AddScreen(new MainMenuScreen(), null);

            m_lensFlare = new LaSys.Composition.LensFlareComponent(this);
            this.Components.Add(m_lensFlare);
            Application.Game = this;
        }

        void Storage_DeviceSelected(bool obj)
        {
            if (obj)
            {
                if (Application.Storage != null)
                {
                    Application.Storage.Dispose();
                    Application.Storage = null;
                }
            }
        }

        void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // 2x MSAA を有効にする
            PresentationParameters pp = e.GraphicsDeviceInformation.PresentationParameters;
            pp.MultiSampleCount = 2;
        }
        /// <summary>
        /// Stored actors are released before the updater thread is ended.
        /// </summary>
        public void SyriVoExit(object o, EventArgs e)
        {
            foreach (Actor a in Application.Scene.StoredActors)
            {
                a.release();
            }
            ActorUpdator.end_thread();
        }
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            LaSys.Device.GamePadControlList.init();
            LaGraphic.init_effect(this.Content);
            Application.init(this.Content);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Operation.init(this);
            if (m_lensFlare != null)
            {
                m_lensFlare.init_sprite();
                m_lensFlare.LightDir = new Vector3(0, 0.7f, -1);
            }
            // The variable time step is set again here through Application.Game.
            Application.Game.IsFixedTimeStep = false;

            ActionGame.GameSound.SoundManager.SoundVolume = 0.7f;
            ActionGame.GameSound.SoundManager.BGMVolume = 0.7f;
            // The bloom visibility and preset are taken from the stored settings values.
            Application.Bloom.Visible = Application.m_bloomEffectEnable.Value;
            Application.Bloom.Settings = LaSys.Composition.BloomSettings.PresetSettings[Application.m_bloomEffectType.Value];
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            ActionGame.GameSound.SoundManager.Update();

            float elapsed;
            // Clamp long frames, for example a 100 ms hitch becomes 33.3 ms, so motion cannot jump
            // after a stall.
            if (gameTime.ElapsedGameTime.Ticks > s_slowGameTime.ElapsedGameTime.Ticks)
            {
                gameTime = s_slowGameTime;
            }
            elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            UpdateInput(elapsed);

            // While paused, actors, windows and operations are frozen, but base.Update still runs
            // the components, such as the screen manager.
            if (!Application.Scene.Pause)
            {
                foreach (Actor actor in Application.Scene.Actors)
                {
                    if (actor.Visibility)
                    {
                        actor.update_param(true);
                    }
                }

                if (Operation.Visibility)
                {
                    LaSys.WindowSys.update();
                }


                Operation.update_motion(gameTime);
                Operation.update(elapsed);
            }
            base.Update(gameTime);
        }

        private void UpdateInput(float elapsed)
        {
            LaSys.Device.MouseControl.Instance.update(elapsed);
            LaSys.Device.GamePadControlList.update();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = LaGraphic.graphics_device;

            device.Clear(LaSys.LaGraphic.ClearColor);

            // The camera matrices are copied before base.Draw, so the lens flare component draws
            // with this frame's camera.
            if(m_lensFlare!= null)
            {
                m_lensFlare.View = Application.Scene.ActiveCamera.m_view;
                m_lensFlare.Projection = Application.Scene.ActiveCamera.m_proj;
                m_lensFlare.m_fov = Application.Scene.ActiveCamera.m_fov.Value;
            }
            base.Draw(gameTime);
        }
        protected override void EndDraw()
        {
            base.EndDraw();
        }
    }
}
