/*
 * Builds a character's action table with the same add-then-configure pattern as the boss table,
 * but with far more transitions between moves. Moves are chained with add_shift on nodes fetched
 * by name or still held in the action and action2 locals, so the node each call attaches to
 * depends on the last assignment to those variables. The jump branch leads into an air swing, a
 * dive kick and an air charge. The ground branch leads from the wand swing into a charge, its
 * cancel, a looping hold and two screw-driver finishers, and the air hold can shift into the
 * ground hold and both finishers. The damage, death and get-up actions at the end mirror the boss
 * table.
 */
using LaSys;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using ActionGame;

namespace SyriVo
{
	public static class VSActionTable
	{
		/// <summary>
		/// Returns a new table on each call. Every AttackInfo here is built inline per event, so
		/// unlike the boss table no attack data is shared between tables.
		/// </summary>
		public static ActionTable create_action_table(ContentManager Content)
		{
			//アクションテーブルの生成
			ActionTable table = new ActionTable();

			//アクションノードの追加
			ActionNode action;
			// action2 serves both as a freshly added node and as a lookup result below. Several
			// shifts rely on action still holding an earlier node while action2 is reassigned.
			ActionNode action2;

			//****************************
			//構え
			action = table.add_action("Kamae");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["SILVA_KAMAE"];
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//Run
			action = table.add_action("Run");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RUN_LOOP_SLOW"];
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_R,4));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_L,29));
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//Jump
			action = table.add_action("Jump");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_JUMP;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["JUMP"];
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.JUMP, 4));
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//Jump2
			action2 = table.add_action("Jump2");
			//コマンドタイプ
			action2.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_JUMP2;
			//モーション可視設定
			action2.Motion = Application.Scene.MotionList["JUMP2"];
			action2.FrameEvents.Add(new SoundFrameEvent(SoundTrack.JUMP, 4));
			// RedDead at frame 27 falls right after the JUMP_MOVE range of 0 to 26, and 27 is also
			// the second number passed to both shifts out of Jump2 further down.
			action2.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
			action2.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_MOVE, 0, 26));
			action2.IsCancelEnable = false;
			// CancelFrame is 0 here, while the charge and some damage actions use -1 and GetupAO
			// uses 8.
			action2.CancelFrame = 0;

			// action still holds Jump at this point, so this adds Jump -> Jump2; reordering the
			// add_action calls above would attach the shift to a different node.
			action.add_shift(10, 1000.0f, action2);//Jump -> Jump2

			//***************************
			//横振り
			action2 = table.add_action("UseWandAir");
			//コマンドタイプ
			action2.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_ANSATS;
			action2.Motion = Application.Scene.MotionList["USE_WAND_AIR"];
			action2.IsCancelEnable = false;
			action2.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CREATE_STONE, 15));
			action2.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameEnable, 0, 45));
			// The hit window runs from 14 to 30, with the stone event at 15 and the attack-enable
			// flag from 0 to 45 overlapping it.
			action2.FrameEvents.Add(new AttackFrameEvent("attack",
				14, 30,
				new AttackInfo(1, AttackInfo.EffectType.Strong,
				new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f),
				new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
			action2.NextName = "Jump";
			// This is the second shift out of Jump. With Jump -> Jump2 above and Jump -> RPG_JK01
			// later, Jump ends up with three outgoing shifts; the last two share the first number
			// 5, and Jump2 uses 10.
			action.add_shift(5, 1000.0f, action2);//Jump->ラリアット
			//jump2系
			action = table.Actions["Jump2"];
			action2 = table.Actions["UseWandAir"];
			// This shift uses 20 and 27 instead of the 1000.0f pattern; 27 matches Jump2's RedDead
			// frame, and the same pair is reused for Jump2 -> RPG_JK01.
			action.add_shift(20, 27, action2);//Jump2 -> ラリアット

			//***************************
			//風車
			action = table.add_action("AirCharge");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DAG_T01_AIR"];
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_SLOW_DOWN, 0, 9999));
			action.FrameEvents.Add(new FowordVelocityFrameEvent(0, 0, 9999));
			action.CancelFrame = -1;
			action.ActionSpeed = 2.0f;
			action.IsCancelEnable = false;
			// NextName refers to AirChargeHold before that action is added; it is only a name, so
			// add order does not matter here as it does for add_shift and the indexer.
			action.NextName = "AirChargeHold";

			action2 = table.Actions["UseWandAir"];
			// Wires UseWandAir -> AirCharge with a first number of 40, the same value used later
			// for UseWand -> Charge on the ground.
			action2.add_shift(40, 1000.0f, action);//UseWandAir -> AirCharge

			//***************************
			//風車キャンセル
			action = table.add_action("AirChargeCancel");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE_CANCEL;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["JUMP"];
			//次のモーション
			action.NextName = "Jump";

			//風車 -> 風車キャンセル
			action2 = table.Actions["AirCharge"];
			// AirChargeCancel carries ACTION_COMMAND_CHARGE_CANCEL. AirScrewDriver below has the
			// same command but is wired only from AirChargeHold, so the two are told apart by the
			// node that shifts into them.
			action2.add_shift(0, 1000.0f, action);

			//***************************
			//Air風車ホールド
			action = table.add_action("AirChargeHold");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DAG_T01_AIR"];
			// AirChargeHold names itself as next and loops, and unlike ChargeHold it sets no
			// ActionCommand.
			action.CancelFrame = -1;
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_SLOW_DOWN, 0, 9999));
			action.FrameEvents.Add(new FowordVelocityFrameEvent(0, 0, 9999));
			//次のモーション
			action.NextName = "AirChargeHold";
			//ループ再生モーション
			action.IsLoop = true;

			//****************************
			//Air風車ホールドスクリュードライバー
			action = table.add_action("AirScrewDriver");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE_CANCEL;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RPG_KEN_S01_AIR"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_SLOW_DOWN, 0, 120));
			// Forward velocity and slow-down both end at frame 120, partway through the hit window
			// that runs from 33 to 160.
			action.FrameEvents.Add(new FowordVelocityFrameEvent(20, 0, 120));
			action.ActionSpeed = 2.0f;
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,16));
			// The hit window of 33 to 160 matches the EscapteFrameEnable range added below. Seven
			// HIT_MIDDLE_SLASH sounds at 16, 28, 40, 56, 68, 80 and 92 accompany it.
			action.FrameEvents.Add(new AttackFrameEvent("attack_wand", 33, 160, new AttackInfo(1, AttackInfo.EffectType.Strong
				,new YarareInfo("YrrHF",10,0.3f,0,0.8f),new YarareInfo("YrrHF",10,0.3f,0,0.8f)
				,new YarareInfo("YrrAir",5,0.3f,38,1),new YarareInfo("YrrAir",5,0.3f,38,1))));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,28));

			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 40));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 56));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 68));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 80));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 92));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable,33,160));

			action2 = table.Actions["AirChargeHold"];
			// This is AirChargeHold -> AirScrewDriver. AirChargeHold later also gains shifts to
			// ChargeHold and ScrewDriverUp.
			action2.add_shift(0.0f, 1000.0f, action);//Airホールド -> スクリュードライバー

			//****************************
			//Air ですキック
			action = table.add_action("RPG_JK01");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_AIR_NAGE;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RPG_JK01"];
			action.IsCancelEnable = false;
			// Frames run in sequence: motion stopped through 27 and JUMP_MOVE and DownsideCapture
			// through 26, then RedDead and the sound at 27, then the hit and escape windows from
			// 28 to 35. CancelFrameDisable lasts to 34.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 27));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameDisable, 5));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 27));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 34));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_MOVE, 0, 26));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.DownsideCapture, 0, 26));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
			// The reactions pair YrrHF with YrrHB here, while the other air attacks in this table
			// use YrrHF twice.
			action.FrameEvents.Add(new AttackFrameEvent("attack",
				28, 35,
				new AttackInfo(2, 
				new YarareInfo("YrrHF", 20, 0.5f, 0, 0.5f), new YarareInfo("YrrHB", 20, 0.5f, 0, 0.5f),
				new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable,28,35));
			action.CancelFrame = 0;

			//Jump -> AirNage
			action = table.Actions["Jump"];
			// The target is fetched by name inside the call, so RPG_JK01 must already have been
			// added.
			action.add_shift(5, 1000.0f, table.Actions["RPG_JK01"]);

			//jump2 -> AirNage
			action = table.Actions["Jump2"];
			action.add_shift(20, 27, table.Actions["RPG_JK01"]);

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
			action.Motion = Application.Scene.MotionList["SYAG_00"];
			// The Crouching flag is also set for the whole of Sliding, which returns here through
			// its NextName.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Crouching, 0, 9999));
			//ループ再生モーション
			action.IsLoop = true;

			//***************************
			//滑り
			action = table.add_action("Sliding");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_ANSATS;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RIS_SLK"];
			action.CancelFrame = -1;
			action.IsCancelEnable = false;
			// The low escape frames match the attack window of 14 to 30. The reactions use YrrLowF
			// and YrrLowB, both added near the end of this table.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.LowEscapteFrameEnable, 14, 30));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Crouching, 0, 9999));
			action.FrameEvents.Add(new AttackFrameEvent("attack_kick_r", 
				14, 30,
				new AttackInfo(1, 
				new YarareInfo("YrrLowF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrLowB", 10, 0.3f, 0, 0.8f),
				new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 6));
			action.NextName = "Crouch";
			//しゃがみ -> Sliding
			action2 = table.Actions["Crouch"];
			// Crouch -> Sliding, together with Sliding's NextName of Crouch, closes a loop between
			// the two actions.
			action2.add_shift(0, 1000.0f, action);

			//***************************
			//剣横振り
			action = table.add_action("UseWand");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["USE_WAND"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CREATE_STONE, 14));
			// Uses the two-frame AttackFrameEvent constructor with no AttackInfo, unlike every
			// other attack in this file.
			action.FrameEvents.Add(new AttackFrameEvent("attack",
				14, 21));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,6));

			//***************************
			//風車
			action = table.add_action("Charge");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DAG_T01"];
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			action.ActionSpeed = 2.0f;
			action.CancelFrame = -1;
			action.IsCancelEnable = false;
			// Charge moves on to ChargeHold by name; ChargeCancel is reached through the shift
			// added after it.
			action.NextName = "ChargeHold";
			action2 = table.Actions["UseWand"];
			action2.add_shift(40, 1000.0f, action);//UseWand -> 風車

			//***************************
			//風車キャンセル
			action = table.add_action("ChargeCancel");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE_CANCEL;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["SILVA_KAMAE"];
			//次のモーション
			action.NextName = "Kamae";

			//風車 -> 風車キャンセル
			action2 = table.Actions["Charge"];
			action2.add_shift(0, 1000.0f, action);

			//***************************
			//風車ホールド
			action = table.add_action("ChargeHold");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE_HOLD;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["DAG_T01"];
			// Like AirChargeHold, ChargeHold names itself as next and loops, but it carries
			// ACTION_COMMAND_CHARGE_HOLD.
			action.CancelFrame = -1;
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			//次のモーション
			action.NextName = "ChargeHold";
			//ループ再生モーション
			action.IsLoop = true;

			action2 = table.Actions["AirChargeHold"];
			// AirChargeHold -> ChargeHold uses 0 and 9999 rather than 0 and 1000.0f. It must come
			// after ChargeHold is added, because its argument is this new node.
			action2.add_shift(0, 9999, action);//Airホールド -> ホールド

			//***************************
			//ホールドスクリュードライバー
			action = table.add_action("ScrewDriver");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_CHARGE_CANCEL;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RPG_KEN_S01"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			// ScrewDriver uses JUMP_MOVE from 20 to 160 where AirScrewDriver uses velocity and
			// slow-down events. Its hit window, escape window and sound frames match the air
			// version.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_MOVE, 20, 160));
			action.ActionSpeed = 2.0f;
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,16));
			action.FrameEvents.Add(new AttackFrameEvent("attack_wand", 33, 160, new AttackInfo(1,
				new YarareInfo("YrrHF",10,0.3f,0,0.8f),new YarareInfo("YrrHF",10,0.3f,0,0.8f)
				,new YarareInfo("YrrAir",5,0.3f,38,1),new YarareInfo("YrrAir",5,0.3f,38,1))));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,28));
			
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 40));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 56));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 68));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 80));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 92));

			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable,33,160));
			action2 = table.Actions["ChargeHold"];
			action2.add_shift(0.0f, 1000.0f, action);//ホールド -> スクリュードライバー

			//***************************
			//ホールドスクリュードライバー
			action = table.add_action("ScrewDriverUp");
			//コマンドタイプ
			action.ActionCommand = ActionGame.ACTION_COMMAND.ACTION_COMMAND_SCREW_DRIVER_UP;
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["RPG_KEN_S02"];
			action.IsCancelEnable = false;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
			action.ActionSpeed = 2.0f;
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,16));
			// Upward velocity spans 33 to 160, the same span as the hit window, and JUMP_MOVE only
			// switches on from 150.
			action.FrameEvents.Add(new UpVelocityFrameEvent(30, 33, 160));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.JUMP_MOVE, 150, 160));
			action.FrameEvents.Add(new AttackFrameEvent("attack_wand", 
				33, 160, new AttackInfo(1,
				new YarareInfo("YrrHF",10,0.3f,0,0.8f),new YarareInfo("YrrHF",10,0.3f,0,0.8f)
				,new YarareInfo("YrrAir",5,0.3f,38,1),new YarareInfo("YrrAir",5,0.3f,38,1))));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH,28));

			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 40));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 56));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 68));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 80));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.HIT_MIDDLE_SLASH, 92));

			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable,33,160));
			// ScrewDriverUp -> Jump starts at 170, after the hit, escape, velocity and JUMP_MOVE
			// ranges on this action have all ended at 160.
			action.add_shift(170, 9999, table.Actions["Jump"]);//スクリュードライバーUp -> Jump
			action2 = table.Actions["ChargeHold"];
			// Both holds shift into ScrewDriverUp with the same numbers, so it can be reached from
			// the ground hold and the air hold.
			action2.add_shift(0.0f, 1000.0f, action);//ホールド -> スクリュードライバーUp

			action2 = table.Actions["AirChargeHold"];
			action2.add_shift(0.0f, 1000.0f, action);//ホールド -> スクリュードライバーUp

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
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable,0,9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead,40));
			action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.GIRL_FALLING_DOWN,41));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable,0,9999));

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
			// As in the boss table, YrrAir stops motion through frame 32, fires RedDead at 32 and
			// then continues to GetupAO by name.
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead,32));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 32));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
			action.NextName = "GetupAO";
			//***************************
			//ダメージモーション
			action = table.add_action("GetupAO");
			//モーション可視設定
			action.Motion = Application.Scene.MotionList["AO_GETUP_02"];
			action.IsCancelEnable = false;
			// GetupAO keeps the Muteki flag from YrrAir over its whole range and sets CancelFrame
			// to 8.
			action.CancelFrame = 8;
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
			action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));

			return table;
		}
	}
}
