using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    internal class LoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// When false, Draw shows nothing at all; when true, the NOW_LOADING sprite is drawn while
        /// the other screens leave.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Set only in Draw and read in Update, so the load starts on the Update after a frame was
        /// drawn with this screen alone.
        /// </summary>
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        #endregion

		LaSys.Sprite m_spNowLoading;
		/// <summary>
		/// Alpha starts at 0 and is overwritten from TransitionAlpha on every Draw, so the sprite
		/// fades in with the screen.
		/// </summary>
		Color m_color = new Color(255, 255, 255, 0);
		static Vector2 m_viewportSize;
		#region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // TransitionAlpha rises from 0 to 255 over this half second and drives the sprite's
            // alpha.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
			m_spNowLoading = new LaSys.Sprite("NOW_LOADING");
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
			Viewport viewport = screenManager.GraphicsDevice.Viewport;
			m_viewportSize = new Vector2(viewport.Width, viewport.Height);
		}
		#endregion

		#region Overrides
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// If all the previous screens have finished transitioning
			// off, it is time to actually perform the load.
			if (otherScreensAreGone)
			{
				// Removes itself before adding the next screens, so they are added to a manager
				// that no longer holds the loading screen.
				ScreenManager.RemoveScreen(this);

				foreach (GameScreen screen in screensToLoad)
				{
					// Null entries are skipped, so callers may pass null for a screen they do not
					// need.
					if (screen != null)
					{
						ScreenManager.AddScreen(screen, ControllingPlayer);
					}
				}

				// A long load would otherwise appear as one huge elapsed time on the next frame,
				// and the game would try to catch up.
				ScreenManager.Game.ResetElapsedTime();
			}
		}

		/// <summary>
		/// Draws the loading screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// If we are the only active screen, that means all the previous screens
			// must have finished transitioning off. We check for this in the Draw
			// method, rather than in Update, because it isn't enough just for the
			// screens to be gone: in order for the transition to look good we must
			// have actually drawn a frame without them before we perform the load.
			if ((ScreenState == ScreenState.Active) &&
				(ScreenManager.GetScreens().Length == 1))
			{
				// The loading screen is itself one of the screens, so a length of 1 means every
				// previous screen has gone.
				otherScreensAreGone = true;
			}
			if (loadingIsSlow)
			{
				SpriteBatch spriteBatch = LaSys.LaGraphic.SpriteBatch;

				m_color.A = TransitionAlpha;

				spriteBatch.Begin();
				m_spNowLoading.color = m_color;
				// Anchored 500 px from the right and 80 px from the bottom of the back buffer; at
				// 1280x720 that is (780, 640).
				m_spNowLoading.set_pos(
					LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferWidth - 500.0f,
					LaSys.LaGraphic.graphics_device_manager.PreferredBackBufferHeight - 80.0f);
				m_spNowLoading.draw(ref spriteBatch);
				spriteBatch.End();
			}
        }
        #endregion
    }
}
