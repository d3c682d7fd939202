/*
 * Holds the screen stack in m_screens, from bottom to top. Update walks a copy from the top down:
 * the first screen that is active or transitioning on gets the input, every later one is told that
 * another screen has focus, and a non-popup such screen marks all below it as covered. Draw runs
 * bottom up so higher screens paint over lower ones. Screens added before Initialize get their
 * content in LoadContent; later ones load it in AddScreen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;

namespace GameStateManagement
{
    /// <summary>
    /// Holds the screen stack: updates every screen from the top down, gives input to the
    /// topmost screen that is on, and draws the visible ones from the bottom up.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> m_screens = new List<GameScreen>();
        List<GameScreen> m_screensToUpdate = new List<GameScreen>();
        InputState m_input = new InputState();
        SpriteFont m_font;
        Texture2D m_blankTexture;
        bool m_isInitialized;

        public SpriteFont Font
        {
            get { return m_font; }
        }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            m_isInitialized = true;
        }

        protected override void LoadContent()
        {
            m_font = Game.Content.Load<SpriteFont>("menufont");
            m_blankTexture = Game.Content.Load<Texture2D>("blank");
            foreach (GameScreen screen in m_screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in m_screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            m_input.Update();

            // A copy, since screens add and remove screens while they update.
            m_screensToUpdate.Clear();
            m_screensToUpdate.AddRange(m_screens);

            // While the game window is inactive the flag starts true, so no screen gets input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (m_screensToUpdate.Count > 0)
            {
                // Taking from the end visits the topmost screen first.
                GameScreen screen = m_screensToUpdate[m_screensToUpdate.Count - 1];
                m_screensToUpdate.RemoveAt(m_screensToUpdate.Count - 1);

                // Each screen learns about focus and cover from the screens above it before its
                // own state is checked.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(m_input);
                        // Only the first eligible screen handles input.
                        otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup)
                    {
                        // A popup leaves the screens under it uncovered.
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in m_screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;
            // Before Initialize, content waits for LoadContent, which loads every screen in the
            // list.
            if (m_isInitialized)
            {
                screen.LoadContent();
            }
            m_screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (m_isInitialized)
            {
                screen.UnloadContent();
            }
            m_screens.Remove(screen);
            // Also removed from the pending copy, so a screen removed during Update is not updated
            // later in that pass.
            m_screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers cannot change the stack through it.
            return m_screens.ToArray();
        }

        /// <summary>
        /// Darkens the whole back buffer; alpha 0 leaves it, 255 makes it black.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            SpriteBatch batch = LaGraphic.SpriteBatch;
            batch.Begin();
            // Black at the given alpha; for example, 128 leaves about half the brightness.
            batch.Draw(m_blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, alpha));
            batch.End();
        }
    }
}
