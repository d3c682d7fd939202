using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LaSys.Device
{
    /// <summary>
    /// Mouse state of this frame and the one before, in pixels and as mouse_position (-1 to 1
    /// across the back buffer, Y down).
    /// </summary>
    public class MouseControl
    {
        public enum EButton
        {
            Left,
            Middle,
            Right,
            L = Left,
            R = Right,
            LEFT = Left,
            RIGHT = Right,
            eButton_Left = Left,
        }

        /// <summary>
        /// Two presses within this many seconds make a double click.
        /// </summary>
        private const float DBLCLK_SEC = 0.4f;

        public static MouseControl Instance { get; } = new MouseControl();

        private MouseState m_cur;
        private MouseState m_prev;
        private float[] m_sincePress = { DBLCLK_SEC, DBLCLK_SEC, DBLCLK_SEC };
        private bool[] m_dblclk = new bool[3];

        /// <summary>
        /// Set by a tool while it drags with the mouse, so other tools leave the mouse alone.
        /// </summary>
        public bool drag;

        public void update(float elapsed)
        {
            update(elapsed, Mouse.GetState());
        }

        public void update(float elapsed, MouseState state)
        {
            m_prev = m_cur;
            m_cur = state;
            for (int i = 0; i < m_dblclk.Length; i++)
            {
                m_sincePress[i] += elapsed;
                m_dblclk[i] = false;
                if (is_press((EButton)i))
                {
                    m_dblclk[i] = m_sincePress[i] < DBLCLK_SEC;
                    m_sincePress[i] = m_dblclk[i] ? DBLCLK_SEC : 0.0f;
                }
            }
        }

        private static ButtonState button(MouseState state, EButton b)
        {
            return b == EButton.Left ? state.LeftButton : b == EButton.Middle ? state.MiddleButton : state.RightButton;
        }

        public bool is_hold(EButton b)
        {
            return button(m_cur, b) == ButtonState.Pressed;
        }

        public bool is_press(EButton b)
        {
            return is_hold(b) && button(m_prev, b) == ButtonState.Released;
        }

        public bool is_release(EButton b)
        {
            return !is_hold(b) && button(m_prev, b) == ButtonState.Pressed;
        }

        /// <summary>
        /// True on the press that follows another press of the button within DBLCLK_SEC.
        /// </summary>
        public bool is_dblclk(EButton b)
        {
            return m_dblclk[(int)b];
        }

        public bool is_drag()
        {
            return drag;
        }

        public void get_mouse_screen_pos(out int x, out int y)
        {
            x = m_cur.X;
            y = m_cur.Y;
        }

        /// <summary>
        /// Pixels moved since the frame before.
        /// </summary>
        public void get_move_sum(out int dx, out int dy)
        {
            dx = m_cur.X - m_prev.X;
            dy = m_cur.Y - m_prev.Y;
        }

        public Vector2 mouse_position
        {
            get { return to_screen(m_cur); }
        }

        public Vector2 mouse_prev_position
        {
            get { return to_screen(m_prev); }
        }

        private static Vector2 to_screen(MouseState state)
        {
            GraphicsDeviceManager gdm = LaGraphic.graphics_device_manager;
            return new Vector2(state.X * 2.0f / gdm.PreferredBackBufferWidth - 1.0f, state.Y * 2.0f / gdm.PreferredBackBufferHeight - 1.0f);
        }
    }
}
