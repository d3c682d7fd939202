/*
 * Base for animation frame events: a TimeClip carrying an integer event ID, either at one frame
 * (end -1) or across a start-to-end range.
 */
using LaSys;

namespace ActionGame
{
    // アクション中の特定フレームで発生するイベントを作成するので、その親クラス
    public class FrameEvent : TimeClip
    {
        int m_eventID;

        public int EventID
        {
            get { return m_eventID; }
        }

        public FrameEvent(int id, float i_frame)
            : base(i_frame, -1.0f)
        {
            this.m_eventID = id;
        }


        public FrameEvent(int id, float i_start, float i_end )
            : base(i_start, i_end)
        {
            this.m_eventID = id;
        }
    }
}
