/*
 * Builds a window on the actor with a random-play toggle and one button for each entry in
 * TalkShape.TalkDictionary. Pressing a button looks up its name and plays that entry through the
 * actor's TalkPlay. The buttons come from the dictionary as it is when init_talk_editor runs.
 */
using System;
using System.Collections.Generic;
using LaSys;
using static LaSys.WindowSys;

namespace ActionGame.Editor
{
    public class TalkEditor
    {
        Actor m_actor;
        Window m_talkWin;

        public TalkEditor(Actor actor)
        {
            m_actor = actor;
        }

        public void push_button_reg_data(Object o, EventArgs e)
        {
            Value val = o as Value;
            // Button names are the dictionary keys, so the lookup finds its entry as long as that
            // key hasn't been removed since init.
            TalkShape.RegistData data = TalkShape.TalkDictionary[val.Name];
            m_actor.TalkPlay.play(data);
        }

        public void init_talk_editor()
        {
            m_talkWin = m_actor.ActorWindow.add_window("TalkEditor");
            m_talkWin.Head.DisplayName = "会話エディタ";

            Value v;
            v = m_talkWin.add_value("RandomPlay", m_actor.TalkPlay.m_randomPlay);
            v.DisplayName = "ランダム再生";
            foreach (KeyValuePair<String, TalkShape.RegistData> kv in TalkShape.TalkDictionary)
            {
                v = m_talkWin.add_button(kv.Key);
                v.EventModifyParam += new ModifyParamHandler(push_button_reg_data);
            }

        }
    }
}
