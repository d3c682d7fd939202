/*
 * Turns GameScreen into a menu. HandleInput moves selectedEntry and passes select or cancel on,
 * Update tells each entry whether it is the selected one on an active screen, and Draw stacks the
 * entries with a sideways offset taken from the transition. Cancel leads to ExitScreen, and the
 * nonzero off time set in the constructor makes it fade out before removal. Subclasses fill the
 * list through MenuEntries.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;

namespace GameStateManagement
{
    /// <summary>
    /// A screen of entries stacked downwards from Position: up and down move the selection
    /// (wrapping round), select runs the entry's Selected event, cancel calls OnCancel.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> m_menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;

        protected IList<MenuEntry> MenuEntries
        {
            get { return m_menuEntries; }
        }

        public Vector2 Position { get; set; } = new Vector2(100, 150);

        public MenuScreen(string menuTitle)
        {
            // Being nonzero, this makes ExitScreen set IsExiting rather than remove the screen at
            // once, so GameScreen.Update runs the half-second slide out.
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            if (m_menuEntries.Count > 0)
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // Adding Count - 1 before the modulo keeps the index from going negative: with
                    // 3 entries, 0 goes to (0 + 2) % 3 = 2.
                    selectedEntry = (selectedEntry + m_menuEntries.Count - 1) % m_menuEntries.Count;
                }
                if (input.IsMenuDown(ControllingPlayer))
                {
                    selectedEntry = (selectedEntry + 1) % m_menuEntries.Count;
                }
            }

            PlayerIndex playerIndex;
            // Select is tested first, so a cancel in the same frame is ignored.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Entries that are not Selectable (locked in the trial) do nothing.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // The bound check also covers an empty list, where selectedEntry stays 0 and Count is
            // 0.
            if (entryIndex < m_menuEntries.Count && m_menuEntries[entryIndex].Selectable)
            {
                m_menuEntries[entryIndex].OnSelectEntry(playerIndex);
            }
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// The form an entry's Selected event is hooked to.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < m_menuEntries.Count; i++)
            {
                // No entry is shown as selected while the screen is inactive, such as under a
                // focused popup.
                m_menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
            }
        }

        /// <summary>
        /// The entries slide in from the left and out to the right with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = LaGraphic.SpriteBatch;
            Vector2 position = Position;

            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, which gives
            // 64 pixels left while coming on and 128 pixels right while going off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
            }
            else
            {
                position.X += transitionOffset * 512;
            }

            batch.Begin();
            for (int i = 0; i < m_menuEntries.Count; i++)
            {
                MenuEntry entry = m_menuEntries[i];
                entry.Draw(this, position, IsActive && i == selectedEntry, gameTime);
                // Each entry's own height sets where the next one starts.
                position.Y += entry.GetHeight(this);
            }
            batch.End();
        }
    }
}
