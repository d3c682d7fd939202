using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LaSys.Device
{
    /// <summary>
    /// The four pads, refreshed once a frame together with the keyboard, which stands in for a
    /// pad that is not there.
    /// </summary>
    public static class GamePadControlList
    {
        /// <summary>
        /// Stick deflection below which a direction does not count (XNA's own dead zone).
        /// </summary>
        public const float DeadZone = 0.24f;

        private static GamePadControl[] s_pads;

        public static void init()
        {
            s_pads = new GamePadControl[4];
            for (int i = 0; i < s_pads.Length; i++)
            {
                s_pads[i] = new GamePadControl();
            }
        }

        public static void update()
        {
            for (int i = 0; i < s_pads.Length; i++)
            {
                s_pads[i].update(GamePad.GetState((PlayerIndex)i));
            }
            KeyboardControl.update(Keyboard.GetState());
        }

        public static GamePadControl get_game_pad(PlayerIndex index)
        {
            return s_pads[(int)index];
        }

        /// <summary>
        /// True when any pad presses the button this frame; index tells which.
        /// </summary>
        public static bool is_press(Buttons button, ref PlayerIndex index)
        {
            for (int i = 0; i < s_pads.Length; i++)
            {
                if (s_pads[i].is_press(button))
                {
                    index = (PlayerIndex)i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any pad presses a button other than this one this frame.
        /// </summary>
        public static bool is_press_another(Buttons button)
        {
            foreach (Buttons other in Enum.GetValues<Buttons>())
            {
                if (other != button && Array.Exists(s_pads, p => p.is_press(other)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
