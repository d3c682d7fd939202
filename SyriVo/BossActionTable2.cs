/*
 * Builds the boss's ActionTable in one pass. Each named action is created with add_action, given a
 * motion looked up by key in Application.Scene.MotionList, then filled with flags and timed frame
 * events. The local oAction is reassigned to each new node, so every setting between two
 * add_action calls applies only to the latest node. Chains are wired by calling add_shift on an
 * earlier node and passing the later node, so a target must exist before the line that links it.
 * Every attack event reuses the static BossAttackInfo, whose reaction entries name Yrr actions
 * defined at the end of the table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ActionGame;
using LaSys;

namespace SyriVo
{
    public static class BossActionTable2
    {

        /// <summary>
        /// A single AttackInfo instance is passed to every AttackFrameEvent below, so changing it
        /// changes every attack in this table. Its YarareInfo entries refer by name to YrrHF, YrrHB
        /// and YrrAir, so those strings must keep matching the add_action keys further down. The
        /// last two entries are identical.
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
        /// Builds a new ActionTable on every call. It reads Application.Scene.MotionList for each
        /// motion, so the scene must be set up before this runs.
        /// </summary>
        public static ActionTable create_action_table(Microsoft.Xna.Framework.Content.ContentManager Content)
        {

            ActionTable motion_table = new ActionTable();

            #region ボスモーション定義
			// Kamae is configured through a chained call and a second get_action lookup instead of
			// oAction, so both strings must match exactly.
			motion_table.add_action("Kamae").Motion = Application.Scene.MotionList["BOSS_KAMAE"];
			motion_table.get_action("Kamae").IsLoop = true;
			

			ActionNode oAction = motion_table.add_action("Run");
            oAction.Motion = Application.Scene.MotionList["BOSS_RUN_LOOP"];
            // Run has two single-frame events, at 4 and 29, one for each foot ID.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_R, 4));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_L, 29));
            oAction.IsLoop = true;

            oAction = motion_table.add_action("Jump");
            oAction.Motion = Application.Scene.MotionList["BOSS_JUMP"];
            // A FrameEvent given two numbers spans a window, as the later windows show; 0 to 9999
            // here covers the whole looping Jump.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 9999));
            oAction.IsLoop = true;

            #region 杖構え空中
            // UseWandAir is created before the add_shift call on Jump below, because that call
            // takes the node object itself.
            oAction = motion_table.add_action("UseWandAir");
            oAction.ActionCommand = ACTION_COMMAND.SPELL;
            oAction.Motion = Application.Scene.MotionList["RPG_JK01"];
            oAction.IsCancelEnable = false;
            // The timeline runs: a StopMotion window from 0 to 27, a frame-5 event, a sound and
            // RedDead both at 27, and then the boss_attack window from 30 to 34, three frames
            // after StopMotion ends.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 27));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameDisable, 5));
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 27));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 30, 34, BossAttackInfo));
            // UseWandAir uses CancelFrame 0, while Dead and YrrAir use -1 and GetupAO uses 8.
            oAction.CancelFrame = 0;
            
            // Jump must already exist here, because get_action finds it by name, and the node
            // passed in is the UseWandAir just built.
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
            // UseWand plays a sound at 13 and attacks from 17 to 21. Its end frame 21 is the first
            // value passed when UseWand2 is linked to it below.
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

            // First link of the wand chain: the values are 21 and 25, and 21 equals the last frame
            // of UseWand's attack window.
            motion_table.get_action("UseWand").add_shift(21, 25, oAction);
            #endregion

            #region LV3杖技1アクション定義
            oAction = motion_table.add_action("UseWand3");
            oAction.ActionCommand = ACTION_COMMAND.SPELL;
            oAction.Motion = Application.Scene.MotionList["RPG_KEN13"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 28));
            oAction.FrameEvents.Add(new AttackFrameEvent("boss_attack", 36, 40, BossAttackInfo));
            // ShiftBlend is set only on UseWand3 in this table, so every other node keeps
            // ActionNode's default.
            oAction.ShiftBlend = 8;

            // Second link of the chain: 33 equals the end of UseWand2's 28 to 33 attack window,
            // and UseWand3 then attacks from 36 to 40.
            motion_table.get_action("UseWand2").add_shift(33, 39, oAction);

            #endregion

            #region 近距離アクションボタンアクション定義
			oAction = motion_table.add_action("Panch");
			oAction.Motion = Application.Scene.MotionList["UR_ANABERA_M_P00_C"];
			oAction.IsCancelEnable = false;
			oAction.FrameEvents.Add(new SoundFrameEvent(SoundTrack.SELECT, 13));
			// Panch's attack event is named attack_l instead of boss_attack. Its window runs from
			// 13 to 17 and starts on the same frame as its sound.
			oAction.FrameEvents.Add(new AttackFrameEvent("attack_l", 13, 17, BossAttackInfo));
			
			#endregion

            #region 勝利
			motion_table.add_action("Win").Motion = Application.Scene.MotionList["GIRL_WIN_00"];
			#endregion
			
            #region 敵専用

            // Dead is configured through repeated get_action lookups, so each of these lines
            // depends on the name Dead matching the add_action key.
            motion_table.add_action("Dead").Motion = Application.Scene.MotionList["DEAD_00"];
            motion_table.get_action("Dead").IsCancelEnable = false;
			motion_table.get_action("Dead").NextName = "";
            motion_table.get_action("Dead").CancelFrame = -1;
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            // RedDead fires at frame 40, and the SHOUT sound follows one frame later at 41.
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 40));
            motion_table.get_action("Dead").FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			motion_table.get_action("Dead").FrameEvents.Add(new SoundFrameEvent(SoundTrack.SHOUT, 41));

			// YrrHF and YrrHB are the targets named by the first two YarareInfo entries of
			// BossAttackInfo, so their names must stay in step with those entries.
			oAction = motion_table.add_action("YrrHF");
            oAction.Motion = Application.Scene.MotionList["DM_HF1"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction = motion_table.add_action("YrrHB");
            oAction.Motion = Application.Scene.MotionList["DM_HB1"];
            oAction.IsCancelEnable = false;
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));

			// The low reactions add an AttackFrameDisable window over 0 to 9999, which YrrHF and
			// YrrHB do not have.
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

			// YrrAir is the reaction named by both air entries of BossAttackInfo. It is the only
			// node here that sets NextName to a real action.
			oAction = motion_table.add_action("YrrAir");
			oAction.Motion = Application.Scene.MotionList["FL_DW00"];
			oAction.IsCancelEnable = false;
			oAction.CancelFrame = -1;
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			// The Muteki, CancelSubActionDisable and AttackFrameDisable windows all run from 0 to
			// 9999, so they cover the whole reaction.
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            // The frame-32 event here and the 0 to 32 window below meet at 32.
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 32));
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 32));
            oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
            // NextName is a plain string, so YrrAir can name GetupAO before that node exists. The
            // key must match the add_action call below.
            oAction.NextName = "GetupAO";

            oAction = motion_table.add_action("GetupAO");
            oAction.Motion = Application.Scene.MotionList["AO_GETUP_02"];
            oAction.IsCancelEnable = false;
			// GetupAO is the only node here with a positive CancelFrame, 8, and it keeps Muteki
			// over 0 to 9999.
			oAction.CancelFrame = 8;
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			oAction.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            #endregion

            #endregion

            return motion_table;
        }
    }
}
