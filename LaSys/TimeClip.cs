namespace LaSys
{
    /// <summary>
    /// A span of frames from m_start to m_end. An end below the start (FrameEvent passes -1)
    /// makes a single-frame clip at m_start.
    /// </summary>
    public class TimeClip
    {
        public float m_start;
        public float m_end;

        public TimeClip(float start, float end)
        {
            m_start = start;
            m_end = end;
        }

        private float End
        {
            get { return System.Math.Max(m_start, m_end); }
        }

        /// <summary>
        /// True while the frame lies inside the clip.
        /// </summary>
        public bool check(float frame)
        {
            return m_start <= frame && frame <= End;
        }

        /// <summary>
        /// True when the step (prevFrame, curFrame] touches the clip, so a single-frame clip fires
        /// once, on the step that passes it.
        /// </summary>
        public bool check(float prevFrame, float curFrame)
        {
            return prevFrame < End && m_start <= curFrame;
        }

        /// <summary>
        /// True only on the step that passes the clip's start.
        /// </summary>
        public bool start_check(float prevFrame, float curFrame)
        {
            return prevFrame < m_start && m_start <= curFrame;
        }
    }
}
