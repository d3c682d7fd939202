/*
 * Keeps this frame's and the last frame's keyboard and pad states for four players. Update must
 * run once a frame before any question is asked; it shifts current into last and then reads fresh
 * states. A new press means down now and up last frame. The one keyboard is copied into all four
 * slots, so a key counts for every player index, and GamePadWasConnected latches true once a pad
 * is seen and is never cleared here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Keyboard and pad states of this frame and the last, for the four players. A question with
    /// a null player accepts any player and says in playerIndex who it was.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// One slot each for PlayerIndex One to Four, reached by casting the index to int.
        /// </summary>
        const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        readonly KeyboardState[] m_lastKeyboardStates = new KeyboardState[MaxInputs];
        readonly GamePadState[] m_lastGamePadStates = new GamePadState[MaxInputs];
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                m_lastKeyboardStates[i] = CurrentKeyboardStates[i];
                m_lastGamePadStates[i] = CurrentGamePadStates[i];

                // The same keyboard state goes into every player's slot.
                CurrentKeyboardStates[i] = keyboard;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    // Once set, this stays true even after the pad is unplugged.
                    GamePadWasConnected[i] = true;
                }
            }
        }

        bool is_new_key_press(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && m_lastKeyboardStates[i].IsKeyUp(key);
            }
            // With no player given, One to Four are tried in order until one matches. Each call
            // writes playerIndex, so when none matches it ends as Four.
            return is_new_key_press(key, PlayerIndex.One, out playerIndex) ||
                   is_new_key_press(key, PlayerIndex.Two, out playerIndex) ||
                   is_new_key_press(key, PlayerIndex.Three, out playerIndex) ||
                   is_new_key_press(key, PlayerIndex.Four, out playerIndex);
        }

        bool is_new_button_press(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && m_lastGamePadStates[i].IsButtonUp(button);
            }
            return is_new_button_press(button, PlayerIndex.One, out playerIndex) ||
                   is_new_button_press(button, PlayerIndex.Two, out playerIndex) ||
                   is_new_button_press(button, PlayerIndex.Three, out playerIndex) ||
                   is_new_button_press(button, PlayerIndex.Four, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Short-circuiting stops at the first match, so playerIndex holds the player from that
            // call, or Four when nothing matched and no player was given.
            return is_new_key_press(Keys.Space, controllingPlayer, out playerIndex) ||
                   is_new_key_press(Keys.Enter, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.A, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return is_new_key_press(Keys.Escape, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.B, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The matching player is not needed here and is discarded.
            return is_new_key_press(Keys.Up, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return is_new_key_press(Keys.Down, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Escape and Back also count as cancel, and Start as select, so one press can answer
            // several of these questions in the same frame.
            return is_new_key_press(Keys.Escape, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.Back, controllingPlayer, out playerIndex) ||
                   is_new_button_press(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}
