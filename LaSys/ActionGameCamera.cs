using System;
using Microsoft.Xna.Framework;
using LaSys.Device;

namespace LaSys
{
    /// <summary>
    /// The camera of play. It follows its target as a GameCamera; with CameraControl the pad's
    /// right stick looks around. OverView (0 to 1) pulls back to show the whole stage; unless
    /// IsOverViewLock holds it, it eases back to 0 within a second, or drops at once with
    /// IsZoomCancel.
    /// </summary>
    public class ActionGameCamera : GameCamera
    {
        public LaRenderObj Target;
        public bool CameraControl = true;
        public float OverView;
        public bool IsOverViewLock;
        public bool IsZoomCancel;

        public override void reset()
        {
            base.reset();
            CameraControl = true;
            OverView = 0;
        }

        public override void operate(float elapsed)
        {
            m_look = Vector3.Zero;
            if (CameraControl)
            {
                Vector2 stick = GamePadControlList.get_game_pad(PlayerIndex).CurrentState.ThumbSticks.Right;
                m_look = new Vector3(stick, 0) * 15;
            }
            base.operate(elapsed);
            if (!IsOverViewLock)
            {
                OverView = IsZoomCancel ? 0 : Math.Max(0, OverView - elapsed);
            }
            if (OverView > 0 && StageBBox.Max.X > StageBBox.Min.X)
            {
                Vector3 size = StageBBox.Max - StageBBox.Min;
                float tan = (float)Math.Tan(MathHelper.ToRadians(Fov) * 0.5f);
                float dist = Math.Max(size.Y * 0.5f / tan, size.X * 0.5f / (tan * Aspect)) + size.Z * 0.5f;
                Vector3 centre = (StageBBox.Min + StageBBox.Max) * 0.5f;
                m_int = Vector3.Lerp(m_int, centre, OverView);
                m_pos = Vector3.Lerp(m_pos, centre + Vector3.Backward * dist, OverView);
            }
        }
    }
}
