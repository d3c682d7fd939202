/*
 * Holds an upward speed for a frame range; its event ID is the literal 21 passed to FrameEvent.
 */
namespace ActionGame
{
    // 任意フレーム間に上方向へ移動する
    public class UpVelocityFrameEvent : FrameEvent
    {
        float m_speed;

        public float Speed
        {
            get { return m_speed; }
        }


        public UpVelocityFrameEvent(float speed, float i_start, float i_end)
            : base(21, i_start, i_end)
        {
            m_speed = speed;
        }
    }
}
