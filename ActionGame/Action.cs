/*
 * Holds the data for one actor action and answers per-frame questions about it. An ActionNode
 * keeps a motion, a length, blend times, a loop flag, a cancel window, frame events, a flag bit
 * set and a list of ShiftParam windows that lead to other nodes. Callers pass a previous and a
 * current frame to find out whether a frame event fires or whether an input command opens a shift.
 * The follow-up action is looked up by name through the Actor on first request and then cached on
 * the node.
 */
using System;
using System.Collections.Generic;
using LaSys;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    /// <summary>
    /// A TimeClip window tied to a target node, in which the owning node can switch to that target
    /// for a matching command; it can also carry an extra frame value.
    /// </summary>
    public class ShiftParam : TimeClip
    {
        private ActionNode m_shiftAction = null;

        public ActionNode Action
        {
            get { return m_shiftAction; }
        }

        /// <summary>
        /// -1 means no frame was given; the getter below raises any value under the clip's m_start
        /// up to it.
        /// </summary>
        private float m_shiftFrame = -1;
        public float ShiftFrame
        {
            set { m_shiftFrame = value; }
            // With a clip starting at 10, an unset value (-1) reads 10, a set 15 reads 15 and a
            // set 5 reads 10.
            get {

                if ( m_shiftFrame<m_start )
                {
                    return m_start;
                }
                return m_shiftFrame;
            }
        }

        public ShiftParam(float start, float end , ActionNode node ) 
            : base(start, end )
        {
            m_shiftAction = node;
        }

        public ShiftParam(float start, float end , float shiftFrame , ActionNode node) 
            : base(start, end)
        {
            m_shiftFrame = shiftFrame;
            m_shiftAction = node;
        }
    }

    /// <summary>
    /// One action of an actor. The shift list and the next-action name tie it to other nodes in the
    /// same ActionTable.
    /// </summary>
    public class ActionNode : LaObj
    {
        //  アクションID
        private short m_id;

        //  アクションテーブル
        protected ActionTable m_actionTable;

        /// <summary>
        /// One bit per ActionFlag value, written only by raise_flag and tested by check_flag.
        /// </summary>
        private ulong m_flag = 0;
        private BaseMotion m_motion = null;

        //  ループフラグ
        private bool m_isLoop = false;

        private ACTION_COMMAND m_actionCommand = ACTION_COMMAND.NONE;

        /// <summary>
        /// Cache for get_next_action; it stays null until a lookup returns a node.
        /// </summary>
        private ActionNode m_nextAction = null;

        /// <summary>
        /// Public field that is also returned by Children, so both give the same list.
        /// </summary>
        public List<ActionNode> m_children = new List<ActionNode>();

        //  フレームイベント
        private List<FrameEvent> m_frameEvents = new List<FrameEvent>();

        //  アクションの総再生時間
        private float m_totalFrame = 100;

        //　次のアクションへのブレンド時間
        private float m_nextBlend = 16.0f;

        //  切り替えの時のブレンド時間
        private float m_shiftBlend = 8.0f;

        //  切り替えアクションリスト
        private List<ShiftParam> m_shiftParam = new List<ShiftParam>();

        //  アクション再生
        private float m_actionSpeed = 1.0f;

        private String m_nextName = "Kamae";

        /// <summary>
        /// Length in frames of the cancel window, counted back from the end of the action; zero or
        /// less turns is_cancel off.
        /// </summary>
        private float m_cancelFrame = 8.0f;

        private bool m_cancelEnable = true;

        public ActionNode( ActionTable table )
        {
            m_actionTable = table;
        }

        public short ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public List<ActionNode> Children
        {
            get { return m_children;}
        }

        public ActionTable ActionTable
        {
            get { return m_actionTable; }
        }

        public List<FrameEvent> FrameEvents
        {
            get { return m_frameEvents; }
        }

        /// <summary>
        /// Several events may share an ID. The first one that reports a hit for the span returns
        /// true, and an empty event list gives false.
        /// </summary>
        public bool check( int eventID , float prevFrame , float curFrame )
        {
            foreach ( FrameEvent e in m_frameEvents )
            {
                if ( e.EventID==eventID )
                {
                    if ( e.check( prevFrame , curFrame ) )
                    {
                        return true;
                    }
                }                
            }

            return false;
        }

        public bool check( int eventID  , float frame)
        {
            foreach (FrameEvent e in m_frameEvents)
            {
                if (e.EventID == eventID)
                {
                    if (e.check(frame))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only tests whether an event with this ID exists, whatever its frames.
        /// </summary>
        public bool check(int eventID)
        {
            foreach (FrameEvent e in m_frameEvents)
            {
                if (e.EventID == eventID)
                {
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as the span check, but it asks each matching event through start_check.
        /// </summary>
        public bool start_check(int eventID, float prevFrame, float curFrame )
        {
            foreach (FrameEvent e in m_frameEvents)
            {
                if (e.EventID == eventID)
                {
                    if ( e.start_check( prevFrame , curFrame ) )
                    {
                        return true;
                    }
                }
            }

            return false; 
        }

        /// <summary>
        /// Returns the first event with the ID, or null; later events with the same ID are never
        /// returned.
        /// </summary>
        public FrameEvent get_frame_event(int eventID)
        {
            foreach (FrameEvent e in m_frameEvents)
            {
                if (e.EventID==eventID)
                {
                    return e;
                }
            }

            return null;

        }

        /// <summary>
        /// Flag value n is tested as bit 1 &lt;&lt; n of m_flag.
        /// </summary>
        public bool check_flag( ActionFlag flag )
        {
            if ((m_flag & (ulong)(1 << (int)flag)) != 0)
            {
                return true;
            }
            return false;
        }

        public void raise_flag(ActionFlag flag )
        {
            m_flag |= (uint)(1 << (int)flag);
        }

        public BaseMotion Motion
        {
            set { m_motion = value; }
            get { return m_motion; }
        }

        /// <summary>
        /// When a motion is set, its span end_frame60 - start_frame60 wins and the stored value is
        /// ignored; without a motion the stored value (default 100) is used.
        /// </summary>
        public float TotalFrame
        {
            get 
            {
                if (m_motion!=null)
                {
                    return m_motion.end_frame60-m_motion.start_frame60;
                }
                return m_totalFrame;
            }
            set { m_totalFrame = value; }
        }

        public float NextBlend
        {
            set { m_nextBlend = value; }
            get { return m_nextBlend; }
        }

        private float get_next_blend_ratio( float currentFrame )
        {
            if ( m_motion.end_frame60-m_nextBlend < currentFrame )
            {
                float nowtime = currentFrame - ( m_motion.end_frame60 - m_nextBlend);
                return System.Math.Min( 1.0f , nowtime/m_nextBlend );
            }
            return 0.0f;
        }

        public float ShiftBlend
        {
            set { m_shiftBlend = value; }
            get { return m_shiftBlend; }
        }

        public List<ShiftParam> ShiftParams
        {
            get { return m_shiftParam; }
        }

        /// <summary>
        /// Shifts are appended, so the order in which they are added is the order get_shift
        /// searches them.
        /// </summary>
        public ShiftParam add_shift(float i_fStart, float i_fEnd, ActionNode node)
        {
            ShiftParam s = new ShiftParam(i_fStart,i_fEnd,node);
            m_shiftParam.Add( s );
            return s;
        }

        public ShiftParam add_shift(float i_fStart, float i_fEnd , float i_fShiftFrame , ActionNode node )
        {
            ShiftParam s = new ShiftParam(i_fStart , i_fEnd , i_fShiftFrame , node);
            m_shiftParam.Add( s );
            return s;
        }

        /// <summary>
        /// Returns the first shift whose target's ActionCommand equals com and whose window passes
        /// check for the frame span, or null.
        /// </summary>
        public ShiftParam get_shift(float prevFrame , float curFrame , ACTION_COMMAND com )
        {
            foreach ( ShiftParam p in m_shiftParam )
            {
                if ( p.Action.ActionCommand==com )
                {
                    if ( p.check( prevFrame , curFrame ) )
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        public bool IsLoop
        {
            set { m_isLoop = value; }
            get { return m_isLoop; }
        }

        public float ActionSpeed
        {
            get { return m_actionSpeed; }
            set { m_actionSpeed = value; }
        }
 
        public ACTION_COMMAND ActionCommand
        {
            set { m_actionCommand = value; }
            get { return m_actionCommand; }
        }

        public String NextName
        {
            set { m_nextName = value; }
            get { return m_nextName; }
        }

        /// <summary>
        /// The result is cached only when the lookup is non-null, so a failed lookup is tried again
        /// on the next call. Once a node is cached, changing NextName no longer changes the result.
        /// </summary>
        public ActionNode get_next_action( Actor actor )
        {
            if (m_nextAction==null )
            {
                m_nextAction = actor.get_action( m_nextName );
            }
            return m_nextAction;
        }

        public float CancelFrame
        {
            get { return m_cancelFrame; }
            set { m_cancelFrame = value; }
        }

        /// <summary>
        /// The test uses frames left = TotalFrame - frame: with TotalFrame 60 and CancelFrame 8,
        /// frame 55 leaves 5 and gives true, while frame 50 leaves 10 and gives false.
        /// </summary>
        public bool is_cancel(float frame)
        {
            return m_cancelFrame>0.0f && m_cancelFrame>(TotalFrame- frame);
        }

        public bool IsCancelEnable
        {
            get { return m_cancelEnable; }
            set { m_cancelEnable = value; }
        }
    }
}
