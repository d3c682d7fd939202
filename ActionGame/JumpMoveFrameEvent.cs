/*
 * Holds a movement speed used while jumping across a frame range, tagged with event ID JUMP_MOVE.
 */
namespace ActionGame
{
    // ジャンプ中の移動
    public class JumpMoveFrameEvent : FrameEvent
    {
        float m_speed;

        public float Speed
        {
            get { return m_speed; }
        }


        public JumpMoveFrameEvent(float speed, float i_start, float i_end)
            : base((int)FrameEventID.JUMP_MOVE, i_start, i_end)
        {
            m_speed = speed;
        }
    }
}
