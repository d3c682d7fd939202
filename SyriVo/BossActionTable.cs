/*
 * Builds the boss's action table. Each named action is added once through add_action and then
 * given its motion, looping, speed, cancel settings and frame-keyed events for footsteps, sounds,
 * hit windows and state flags. Transitions are wired by fetching an already added node through
 * table.Actions and calling add_shift on it, so a node must be added before it is looked up. Both
 * attacks share one static AttackInfo, and the hit-reaction names it carries match damage actions
 * added at the end of this same table.
 */
using LaSys;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using ActionGame;

namespace SyriVo
{
	public static class BossActionTable
	{
		/// <summary>
		/// Returns a new ActionTable on every call, but both attack events receive the single
		/// static BossAttackInfo instance, so every table built here shares that one object.
		/// </summary>
		public static ActionTable create_action_table(ContentManager Content)
		{
			//アクションテーブルの生成
			ActionTable table = new ActionTable();

			//アクションノードの追加
			ActionNode action;
			ActionNode action2;

			//構え
			action = table.add_action("Kamae");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["BOSS_KAMAE"];
			//ループ再生モーション
			action.IsLoop = true;
			
			action = table.add_action("Run");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["BOSS_RUN_LOOP"];
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_R, 4));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_L, 29));
			//ループ再生モーション
			action.IsLoop = true;


			//***************************
			//Jump
			action = table.add_action("Jump");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["BOSS_JUMP"];
			// Jump both loops and carries a StopMotion event spanning 0 to 9999; it is also the
			// node that receives the shift into UseWandAir below.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 9999));
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//横振り
			action = table.add_action("UseWandAir");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_ANSATS;
			action.Motion = Application.Scene.MotionList["BOSS_USE_WAND_AIR"];
			action.IsCancelEnable = false;
			// ActionSpeed 0.7 is set only on this action in this table; every other node keeps
			// whatever default the node has.
			action.ActionSpeed = 0.7f;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameEnable, 0, 45));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 6));
			// The hit window spans frames 14 to 20, after the sound at frame 6. BossAttackInfo is
			// declared below the method, but C# runs static field initializers before the field is
			// first read, so it is not null here.
			action.FrameEvents.Add(new AttackFrameEvent("boss_attack",
				14, 20,
				BossAttackInfo));
			// NextName is stored as a name, not a node; with the shift added just below, this
			// forms a Jump -> UseWandAir -> Jump cycle.
			action.NextName = "Jump";
			//Jump -> 横振り
			action2 = table.Actions["Jump"];
			action2.add_shift(5, 1000.0f, action);

			//***************************
			//真上見る
			action = table.add_action("LookUp");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["LOOK_UP"];
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//しゃがみ
			action = table.add_action("Crouch");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["SILVA_KAMAE"];
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//剣横振り
			action = table.add_action("UseWand");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RPG_KEN11"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 13));
			// Same attack name and shared BossAttackInfo as UseWandAir, with a window of frames 17
			// to 21 after the sound at 13.
			action.FrameEvents.Add(new AttackFrameEvent("boss_attack",
				17, 21,
				BossAttackInfo));



			//***************************
			//勝利モーション
			action = table.add_action("Win");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["GIRL_WIN_00"];
			//***************************
			//ダメージモーション
			action = table.add_action("Dead");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DEAD_00"];
			action.IsCancelEnable = false;
			action.NextName = "";
			action.CancelFrame = -1;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			// RedDead fires at frame 40, one frame before the falling-down sound at 41.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 40));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.GIRL_FALLING_DOWN, 41));
			

			//***************************
			//ダメージモーション
			action = table.add_action("YrrHF");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DM_HF1"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));


			//***************************
			//ダメージモーション
			action = table.add_action("YrrHB");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DM_HB1"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));


			//***************************
			//ダメージモーション
			action = table.add_action("YrrLowF");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DML_F1"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			

			//***************************
			//ダメージモーション
			action = table.add_action("YrrLowB");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DML_B0"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			

			//***************************
			//ダメージモーション
			action = table.add_action("YrrAir");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["FL_DW00"];
			action.IsCancelEnable = false;
			action.CancelFrame = -1;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead,32));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 32));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			// GetupAO is added just below; because NextName is only a string, its target may be
			// added after this node, unlike add_shift targets.
			action.NextName = "GetupAO";
			//***************************
			//ダメージモーション
			action = table.add_action("GetupAO");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["AO_GETUP_02"];
			action.IsCancelEnable = false;
			action.CancelFrame = 8;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));

			return table;
		}

		/// <summary>
		/// Shared by both boss attacks. Its four YarareInfo entries name YrrHF, YrrHB and YrrAir
		/// twice, all actions added in this table, so renaming one of those actions means updating
		/// these strings too.
		/// </summary>
		private static AttackInfo BossAttackInfo = new AttackInfo(1, AttackInfo.EffectType.Weak, AttackDir.BottomTop,
			"yarare_body",
			new YarareInfo("YrrHF", 20, 0.3f, 0, 1), new YarareInfo("YrrHB", 20, 0.3f, 0, 1),
			new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1));
	}
}
