/*
 * Shows a modal popup over the screens beneath it, either as a text message or as a full picture,
 * and reports the player's choice through the Accepted and Cancelled events. The constructors pick
 * the mode: the text constructors fill the message, and the picture constructor loads a texture
 * that Draw then centres inside a window frame. Update accumulates skipWait, and HandleInput
 * ignores the pad until skipWait is positive. When NextWindow holds an asset name, an OK or Cancel
 * press swaps in that picture through NextScreen, and the box stays open instead of raising an
 * event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;
        Texture2D gradientTexture;
        /// <summary>
        /// Frame sprite that Draw stretches over the padded background rectangle in both modes.
        /// </summary>
        LaSys.Sprite m_spWindow;
        /// <summary>
        /// Asset name of a follow-up picture. NextScreen consumes it and clears it, so each
        /// assignment chains exactly one more picture.
        /// </summary>
        string m_NextWindow = null;
        public string NextWindow
        {
            get { return m_NextWindow; }
            set { m_NextWindow = value; }
        }
        #region Events

        /// <summary>
        /// Event raised when the user selects ok.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;


        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            // The usage text starts with a newline, so the prompt lines sit below the caller's
            // message.
            const string usageText = "\n        A button: OK"
                                   + "\n        B button: CANCEL";

            if (includeUsageText)
                this.message = message + usageText;
            else
                this.message = message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            m_spWindow = new LaSys.Sprite("WINDOW");
        }
        /// <summary>
        /// Picture mode: Draw takes the picture branch whenever m_pictureSp is non-null, and then
        /// the message is never measured.
        /// </summary>
        Texture2D m_pictureTex;
        LaSys.Sprite m_pictureSp;
        /// <summary>
        /// The message is not assigned here, so this box has text only if it never reaches the
        /// picture branch, and it always does.
        /// </summary>
        public MessageBoxScreen(string message, string pictureName)
        {
            m_pictureTex = LaSys.LaGraphic.ContentManager.Load<Texture2D>(pictureName);
            m_pictureSp = new LaSys.Sprite(m_pictureTex);

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);


            m_spWindow = new LaSys.Sprite("WINDOW");
            m_spSkipMessage = new LaSys.Sprite("SKIP_MESSAGE");
            // Starting at -1 means input is ignored and the skip hint stays hidden for the first
            // second.
            skipWait = -1;
        }

        /// <summary>
        /// Draw centres against this size. It stays zero until LoadContent runs.
        /// </summary>
        Vector2 m_viewportSize = Vector2.Zero;
        Rectangle m_backgroundRectangle = Rectangle.Empty;
        /// <summary>
        /// Shared tint whose alpha Draw overwrites each frame with TransitionAlpha, so the frame
        /// and the text fade together.
        /// </summary>
        Color m_color = Color.White;
        /// <summary>
        /// Load the message box content.
        /// </summary>
        public override void LoadContent()
        {
            gradientTexture = LaSys.LaGraphic.ContentManager.Load<Texture2D>("gradient");
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            m_viewportSize = new Vector2(viewport.Width, viewport.Height);
        }
        /// <summary>
        /// Returns true after loading the queued picture, which tells HandleInput to keep the box
        /// open. Returns false when nothing is queued. Resetting skipWait to -1 repeats the
        /// one-second input lockout for the new picture.
        /// </summary>
        public bool NextScreen()
        {
            if (NextWindow != null)
            {
                m_pictureTex = LaSys.LaGraphic.ContentManager.Load<Texture2D>(NextWindow);
                m_pictureSp = new LaSys.Sprite(m_pictureTex);
                IsPopup = true;
                TransitionOnTime = TimeSpan.FromSeconds(0.2);
                TransitionOffTime = TimeSpan.FromSeconds(0.2);
                m_spWindow = new LaSys.Sprite("WINDOW");
                m_spSkipMessage = new LaSys.Sprite("SKIP_MESSAGE");
                skipWait = -1;

                NextWindow = null;
                return true;
            }
            return false;
        }
        #endregion

        #region Handle Input
        LaSys.Sprite m_spSkipMessage;
        /// <summary>
        /// Seconds since the box appeared. Text boxes leave this at 0, so they accept input after
        /// the first Update with a nonzero elapsed time.
        /// </summary>
        float skipWait = 0;
        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Both OK and Cancel go through NextScreen first, so either button advances a picture
            // chain.
            if (skipWait > 0)
            {
                PlayerIndex playerIndex;

                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    if (!NextScreen())
                    {
                        // Raise the accepted event, then exit the message box.
                        if (Accepted != null)
                            Accepted(this, new PlayerIndexEventArgs(playerIndex));

                        ExitScreen();
                    }
                }
                else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    if (!NextScreen())
                    {
                        // Raise the cancelled event, then exit the message box.
                        if (Cancelled != null)
                            Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                        ExitScreen();
                    }
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Runs even while the box is covered, because the counter does not check the focus
            // flags.
            skipWait += elapsedTime;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch s = LaSys.LaGraphic.SpriteBatch;
            // Picture branch: the picture is drawn unscaled and centred, with 32 px of frame
            // padding on each side and 16 px above and below.
            if(m_pictureSp != null)
            {
                // Darken the screens beneath the popup.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

                Vector2 size = Vector2.Zero;
                size.X = m_pictureTex.Width;
                size.Y = m_pictureTex.Height;
                // For example, a 640x360 picture on a 1280x720 viewport gives position (320,180)
                // and a background rectangle of (288,164,704,392).
                Vector2 textPosition = (m_viewportSize - size) / 2;

                m_backgroundRectangle.X = (int)textPosition.X - 32;
                m_backgroundRectangle.Y = (int)textPosition.Y - 16;
                m_backgroundRectangle.Width = (int)size.X + 32 * 2;
                m_backgroundRectangle.Height = (int)size.Y + 16 * 2;
                m_color.A = TransitionAlpha;
                s.Begin();
                m_spWindow.color = m_color;
                m_spWindow.dest = m_backgroundRectangle;
                m_spWindow.draw(ref s);
                
                m_pictureSp.pos = textPosition;
                Color tempColor = Color.White;
                tempColor.A = TransitionAlpha;
                m_pictureSp.color = tempColor;
                m_pictureSp.draw(ref s);
                // The skip hint appears only in picture mode and only once skipWait is positive.
                if (m_spSkipMessage != null && skipWait > 0)
                {
                    int wholeSeconds = (int)skipWait;
                    // skipTime is the fractional part, so it runs 0 to 1 every second. For
                    // skipWait 2.25 it is 0.25, the hermite argument is -1.5 and the Y offset is
                    // 2.5 px.
                    float skipTime = (skipWait - wholeSeconds);
                    tempColor = Color.White;
                    tempColor.A = (byte)(LaSys.FloatUtil.zero_hermite((skipTime - 1.0f) * 2.0f) * 255);
                    m_spSkipMessage.color = tempColor;
                    m_spSkipMessage.set_scale(2, 1.5f);
                    // The hint sits near the picture's lower right corner and drifts down up to 10
                    // px before snapping back each second.
                    m_spSkipMessage.set_pos(textPosition.X + size.X - 16, textPosition.Y + size.Y - 26 + skipTime * 10.0f);
                    m_spSkipMessage.draw(ref s);
                }
                s.End();
                return;
            }
            SpriteFont font = ScreenManager.Font;


            // Darken the screens beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Vector2 textSize = font.MeasureString(message);
            // The text is drawn at scale 2, so the doubled size is centred. A 200x40 measured
            // message on 1280x720 lands at (440,320) inside a rectangle of (408,304,464,112).
            Vector2 textPosition2 = (m_viewportSize - textSize * 2) / 2;

            m_backgroundRectangle.X = (int)textPosition2.X - 32;
            m_backgroundRectangle.Y = (int)textPosition2.Y - 16;
            m_backgroundRectangle.Width = (int)textSize.X * 2 + 32 * 2;
            m_backgroundRectangle.Height = (int)textSize.Y * 2 + 16 * 2;

            m_color.A = TransitionAlpha;


            s.Begin();
            m_spWindow.color = m_color;
            m_spWindow.dest = m_backgroundRectangle;
            m_spWindow.draw(ref s);

            // Draw the message box text.
            s.DrawString(font, message, textPosition2, m_color, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
            s.End();
        }


        #endregion
    }
}
