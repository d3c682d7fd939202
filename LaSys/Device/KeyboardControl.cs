using Microsoft.Xna.Framework.Input;

namespace LaSys.Device
{
    /// <summary>
    /// Keyboard state of this frame and the one before. GamePadControlList.update refreshes it
    /// once a frame.
    /// </summary>
    public static class KeyboardControl
    {
        private static KeyboardState s_cur;
        private static KeyboardState s_prev;

        public static void init()
        {
            s_cur = s_prev = new KeyboardState();
        }

        public static void update(KeyboardState state)
        {
            s_prev = s_cur;
            s_cur = state;
        }

        public static bool is_hold(Keys key)
        {
            return s_cur.IsKeyDown(key);
        }

        /// <summary>
        /// True only on the frame the key goes down.
        /// </summary>
        public static bool is_press(Keys key)
        {
            return s_cur.IsKeyDown(key) && s_prev.IsKeyUp(key);
        }

        /// <summary>
        /// True only on the frame the key comes up.
        /// </summary>
        public static bool is_release_instant(Keys key)
        {
            return s_cur.IsKeyUp(key) && s_prev.IsKeyDown(key);
        }
    }
}
