/*
 * Holds a jump speed for a frame range, tagged JUMP, for whatever code runs the action's frame
 * events.
 */
namespace ActionGame
{
    // ジャンプフレームイベント
    public class JumpFrameEvent : FrameEvent
    {
        float m_speed;

        public float Speed
        {
            get { return m_speed; }
        }


        public JumpFrameEvent(float speed, float i_start, float i_end)
            : base((int)FrameEventID.JUMP, i_start, i_end)
        {
            m_speed = speed;
        }
    }
}
