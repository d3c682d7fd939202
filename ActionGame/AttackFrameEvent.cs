/*
 * Holds the attack group name and AttackInfo for an animation frame event with id ATTACK; it fires
 * at one frame or across a range.
 */
using Microsoft.Xna.Framework;

namespace ActionGame
{
    public class AttackFrameEvent : FrameEvent
    {
        /// <summary> パーツ"ポケット"とか </summary>
        string m_attackGroup;

        AttackInfo m_attackInfo;

        /// <summary>
        /// One shared instance is used by every event built without an AttackInfo, so changing it
        /// changes all of them; the first two entries use knock-back 20 over 0.3 with no rise, and
        /// the last two use knock-back 5 with rise 38.
        /// </summary>
        static AttackInfo DefaultAttackInfo = new AttackInfo(1,
            new YarareInfo("YrrHF", 20, 0.3f, 0, 1),
            new YarareInfo("YrrHB", 20, 0.3f, 0, 1),
            new YarareInfo("YrrAir", 5, 0.3f, 38, 1),
            new YarareInfo("YrrAir", 5, 0.3f, 38, 1)
            );

        public string AttackGroup
        {
            get { return m_attackGroup; }
            set { m_attackGroup = value; }
        }
        
        public AttackInfo AttackInfo
        {
            get { return m_attackInfo; }
            set { m_attackInfo = value; }
        }

        /// <summary>
        /// An end of -1 marks a single-frame event, the same value FrameEvent's single-frame
        /// constructor passes.
        /// </summary>
        public AttackFrameEvent(string groupName, float i_frame)
            : base((int)FrameEventID.ATTACK, i_frame, -1.0f)
        {
            m_attackGroup = groupName;
            m_attackInfo = DefaultAttackInfo;
        }


        public AttackFrameEvent(string groupName, float i_start, float i_end)
            : base((int)FrameEventID.ATTACK, i_start, i_end)
        {
            m_attackGroup = groupName;
            m_attackInfo = DefaultAttackInfo;
        }
        public AttackFrameEvent(string groupName, float i_frame, AttackInfo info)
            : base((int)FrameEventID.ATTACK, i_frame, -1.0f)
        {
            m_attackGroup = groupName;
            m_attackInfo = info;
        }


        public AttackFrameEvent(string groupName, float i_start, float i_end, AttackInfo info)
            : base((int)FrameEventID.ATTACK, i_start, i_end)
        {
            m_attackGroup = groupName;
            m_attackInfo = info;
        }
    }
}
