using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// Plays a sound cue at a frame or over a range; event ID FrameEventID.SOUND.
    /// </summary>
    public class SoundFrameEvent : FrameEvent
    {
        /// <summary> サウンドID </summary>
        SoundTrack m_soundID;

        public SoundTrack SoundID
        {
            get { return m_soundID; }
            set { m_soundID = value; }
        }

        public SoundFrameEvent(SoundTrack soundID, float i_frame)
            : base((int)FrameEventID.SOUND, i_frame, -1.0f)
        {
            m_soundID = soundID;
        }


        public SoundFrameEvent(SoundTrack soundID, float i_start, float i_end)
            : base((int)FrameEventID.SOUND, i_start, i_end)
        {
            m_soundID = soundID;
        }
    }
}
