using Microsoft.Xna.Framework.Input;

namespace LaSys.Device
{
    /// <summary>
    /// One pad's state of this frame and the one before. A pad that is not connected compares
    /// equal to null, so code that asks "has this actor a pad?" falls back to the keyboard.
    /// </summary>
    public class GamePadControl
    {
        private GamePadState m_prev;

        public GamePadState CurrentState { get; private set; }

        public void update(GamePadState state)
        {
            m_prev = CurrentState;
            CurrentState = state;
        }

        public bool is_hold(Buttons button)
        {
            return CurrentState.IsButtonDown(button);
        }

        /// <summary>
        /// True only on the frame the button goes down.
        /// </summary>
        public bool is_press(Buttons button)
        {
            return CurrentState.IsButtonDown(button) && m_prev.IsButtonUp(button);
        }

        private static bool is_none(GamePadControl pad)
        {
            return ReferenceEquals(pad, null) || !pad.CurrentState.IsConnected;
        }

        public static bool operator ==(GamePadControl a, GamePadControl b)
        {
            return is_none(a) || is_none(b) ? is_none(a) && is_none(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(GamePadControl a, GamePadControl b)
        {
            return !(a == b);
        }
    }
}
