/*
 * Holds a forward speed for a frame range, tagged FOWORD_VELOCITY, for whatever code runs the
 * action's frame events.
 */
namespace ActionGame
{
    // 任意フレーム間に前方に移動する
    public class FowordVelocityFrameEvent : FrameEvent
    {
        float m_speed;

        public float Speed
        {
            get { return m_speed; }
        }


        public FowordVelocityFrameEvent(float speed, float i_start, float i_end)
            : base((int)FrameEventID.FOWORD_VELOCITY, i_start, i_end)
        {
            m_speed = speed;
        }
    }
}
