namespace LaSys
{
    /// <summary>
    /// Plays one registered line of dialogue at a time.
    /// </summary>
    public class TalkPlay
    {
        public BoolObj m_randomPlay = new BoolObj(false);
        TalkShape.RegistData m_data;
        float m_time;

        public void play(TalkShape.RegistData data)
        {
            m_data = data;
            m_time = 0;
        }

        public void update(float elapsed)
        {
            if (m_data == null) return;
            m_time += elapsed;
            if (m_time >= m_data.m_length) m_data = null;
        }
    }
}
