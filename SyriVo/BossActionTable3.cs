/*
 * Builds a boss ActionTable by adding named actions one at a time. Each action gets a motion taken
 * by key from Application.Scene.MotionList, along with flags and frame events. The shared oAction
 * variable points at the newest node, so its settings land on that node alone. Attack chains link
 * an existing node to a later one with add_shift. Hit reactions reached through the static
 * BossAttackInfo are defined last under the names that its entries use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ActionGame;
using LaSys;

namespace SyriVo
{
    public static class BossActionTable3
    {

        /// <summary>
        /// Every attack event in this table receives this one object. Its reaction names YrrHF,
        /// YrrHB and YrrAir must match add_action keys defined further down.
        /// </summary>
        private static AttackInfo BossAttackInfo = new AttackInfo(
            1,
            AttackInfo.EffectType.HIT_HARD,
            AttackDir.NOMAL,
            "yarare_body",
            new YarareInfo("YrrHF", 20, 0.3f, 0, 1),
            new YarareInfo("YrrHB", 20, 0.3f, 0, 1),
            new YarareInfo("YrrAir", 5, 0.3f, 38, 1),
            new YarareInfo("YrrAir", 5, 0.3f, 38, 1)
            );

        /// <summary>
        /// Each call returns a fresh table, so two callers get separate nodes. The motion lookups
        /// require Application.Scene to be ready.
        /// </summary>
        public static ActionTable create_action_table(Microsoft.Xna.Framework.Content.ContentManager Content)
        {

            ActionTable motion_table = new ActionTable();

            #region ボスモーション定義
			// get_action finds Kamae again by the name just added, so a typo in either string
			// would split the setup across two names.
			motion_table.add_action("Kamae").Motion = Application.Scene.MotionList["BOSS_KAMAE"];
			motion_table.get_action("Kamae").IsLoop = true;
			

			ActionNode oAction = motion_table.add_action("Run");
            oAction.Motion = Application.Scene.MotionList["BOSS_RUN_LOOP"];
            // The foot IDs fire once each, on frames 4 and 29 of the looping run.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_R, 4));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_L, 29));
            oAction.IsLoop = true;

            oAction = motion_table.add_action("Jump");
            oAction.Motion = Application.Scene.MotionList["BOSS_JUMP"];
            // The StopMotion window from 0 to 9999 spans the entire Jump action.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 9999));
            oAction.IsLoop = true;

            #region 杖構え空中
            oAction = motion_table.add_action("UseWandAir");
            oAction.ActionCommand = ACTION_COMMAND.SPELL;
            oAction.Motion = Application.Scene.MotionList["RPG_JK01"];
            oAction.IsCancelEnable = false;
            // StopMotion covers frames 0 to 27, which leaves a three-frame gap before the
            // boss_attack window from 30 to 34.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 27));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameDisable, 5));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 27));
            // The sound and RedDead share frame 27, the last frame of the StopMotion window.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 30, 34, BossAttackInfo));
            oAction.CancelFrame = 0;
            
            // Hooks UseWandAir onto Jump with 5 and 1000. Jump was added earlier, so the name
            // lookup finds it.
            motion_table.get_action("Jump").add_shift(5, 1000, oAction);
            #endregion
            
            
            oAction = motion_table.add_action("LookUp");
            oAction.Motion = Application.Scene.MotionList["LOOK_UP"];
            oAction.IsLoop = true;

            oAction = motion_table.add_action("Crouch");
            oAction.Motion = Application.Scene.MotionList["SILVA_KAMAE"];
            oAction.IsLoop = true;


            #region LV1杖技1アクション定義
            oAction = motion_table.add_action("UseWand");
            oAction.Motion = Application.Scene.MotionList["RPG_KEN11"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 13));
            // The attack runs from 17 to 21, four frames after the sound at 13. The value 21
            // reappears as the first value of the link to UseWand2.
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 17, 21, BossAttackInfo));
            #endregion

            #region LV2杖技1アクション定義
            //２連キャンセル

            oAction = motion_table.add_action("UseWand2");
            oAction.ActionCommand = ACTION_COMMAND.SPELL;
            oAction.Motion = Application.Scene.MotionList["RPG_KEN12"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 28));
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 28, 33, BossAttackInfo));

            // The link from UseWand to UseWand2 uses 21 and 25. Both nodes exist at this point, so
            // the call can take the second node directly.
            motion_table.get_action("UseWand").add_shift(21, 25, oAction);
            #endregion
            #region LV3杖技1アクション定義
            oAction = motion_table.add_action("UseWand3");
            oAction.ActionCommand = ACTION_COMMAND.SPELL;
            oAction.Motion = Application.Scene.MotionList["RPG_KEN13"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 28));
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 36, 40, BossAttackInfo));
            // ShiftBlend 8 is set on UseWand3 alone.
            oAction.ShiftBlend = 8;

            // The final chain link uses 33, the end of UseWand2's attack window, and 39, which
            // falls inside UseWand3's 36 to 40 window.
            motion_table.get_action("UseWand2").add_shift(33, 39, oAction);

            #endregion

            #region 近距離アクションボタンアクション定義
			oAction = motion_table.add_action("Panch");
			oAction.Motion = Application.Scene.MotionList["RPG_KEN_S00"];
			oAction.IsCancelEnable = false;
            // ActionSpeed is set only on Panch in this table; every other node keeps its default.
            oAction.ActionSpeed = 1.5f;
			oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 16));
            // The attack window runs from 33 to 160. Events are not added in frame order: the
            // sound at 16 comes first, then this window, then the sounds from 28 up.
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 33, 160, BossAttackInfo));
            // The sounds land at 28, 40, 56, 68, 80 and 92, twelve frames apart except for the
            // 16-frame step from 40 to 56. Every sound from 40 on falls inside the 33 to 160
            // attack window.
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 28));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 40));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 56));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 68));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 80));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 92));

			#endregion

            #region 勝利
			motion_table.add_action("Win").Motion = Application.Scene.MotionList["GIRL_WIN_00"];
			#endregion
			
            #region 敵専用

            // Every Dead setting below goes through get_action, so each line relies on the Dead
            // key added here.
            motion_table.add_action("Dead").Motion = Application.Scene.MotionList["DEAD_00"];
            motion_table.get_action("Dead").IsCancelEnable = false;
			motion_table.get_action("Dead").NextName = "";
            motion_table.get_action("Dead").CancelFrame = -1;
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            // RedDead at 40 comes one frame before the SHOUT sound at 41.
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 40));
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			motion_table.get_action("Dead").FrameEvents.Add(new SoundFrameEvent(SoundTrack.SHOUT, 41));

			// These two nodes carry the names used by BossAttackInfo's first two YarareInfo
			// entries.
			oAction = motion_table.add_action("YrrHF");
            oAction.Motion = Application.Scene.MotionList["DM_HF1"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction = motion_table.add_action("YrrHB");
            oAction.Motion = Application.Scene.MotionList["DM_HB1"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));

			// The low reactions carry an AttackFrameDisable window that the high ones lack.
			oAction = motion_table.add_action("YrrLowF");
            oAction.Motion = Application.Scene.MotionList["DML_F1"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			
			oAction = motion_table.add_action("YrrLowB");
			oAction.Motion = Application.Scene.MotionList["DML_B0"];
			oAction.IsCancelEnable = false;
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));

			// YrrAir is the reaction that both air entries of BossAttackInfo refer to.
			oAction = motion_table.add_action("YrrAir");
			oAction.Motion = Application.Scene.MotionList["FL_DW00"];
			oAction.IsCancelEnable = false;
			oAction.CancelFrame = -1;
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            // RedDead at 32 lands on the same frame that closes the StopMotion window.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 32));
			// The 0 to 32 window and the frame-32 event meet at 32.
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 32));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
            // GetupAO is named before it is created, which works because NextName stores only the
            // string.
            oAction.NextName = "GetupAO";

            oAction = motion_table.add_action("GetupAO");
            oAction.Motion = Application.Scene.MotionList["AO_GETUP_02"];
            oAction.IsCancelEnable = false;
			// A CancelFrame of 8 stands apart from the -1 on Dead and YrrAir. Muteki still spans 0
			// to 9999.
			oAction.CancelFrame = 8;
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            #endregion

            #endregion

            // The links were made with node objects, while NextName values are plain strings that
            // must match keys in this table.
            return motion_table;
        }
    }
}
