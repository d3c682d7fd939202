using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LaSys.Device;

namespace LaSys
{
    /// <summary>
    /// The camera that shows an avatar (gallery, versus, editing): a GameCamera that the pad's
    /// right stick, and with LeftStickUsing the left stick too, turns around its target.
    /// </summary>
    public class ViewCamera : GameCamera
    {
        /// <summary>
        /// An actor, or a node of one's skeleton.
        /// </summary>
        public LaObj Target;
        public bool LeftStickUsing;

        public override void operate(float elapsed)
        {
            GamePadState state = GamePadControlList.get_game_pad(PlayerIndex).CurrentState;
            Vector2 stick = state.ThumbSticks.Right + (LeftStickUsing ? state.ThumbSticks.Left : Vector2.Zero);
            m_ofsAngH.Value = FloatUtil.limit_angle(m_ofsAngH.Value + stick.X * 90 * elapsed);
            m_ofsAngV.Value = MathHelper.Clamp(m_ofsAngV.Value + stick.Y * 90 * elapsed, -60, 60);
            base.operate(elapsed);
        }
    }
}
