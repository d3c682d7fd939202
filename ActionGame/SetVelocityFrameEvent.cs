/*
 * Holds a velocity vector to apply over a frame range, tagged SET_VELOCITY, for whatever code runs
 * the action's frame events.
 */
using Microsoft.Xna.Framework;

namespace ActionGame
{
    // 任意のフレーム時に速度を設定する
    public class SetVelocityFrameEvent : FrameEvent
    {
        Vector3 m_vel;

        public Vector3 Velocity
        {
            get { return m_vel; }
        }


        public SetVelocityFrameEvent(Vector3 vel, float i_start, float i_end)
            : base((int)FrameEventID.SET_VELOCITY, i_start, i_end)
        {
            m_vel = vel;
        }
    }
}
