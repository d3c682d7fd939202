/*
 * Builds the player's ActionTable in one pass. Each action is registered by name, given a motion
 * from the current scene's motion list, and then set up with looping, cancel settings, timed frame
 * events and an optional NextName to follow. add_shift calls link a source action to a target
 * action. Lookups through action_table.Actions and the variables held in locals tie later
 * definitions to earlier ones, so the order of the add_action calls matters wherever an action is
 * fetched by name. The chains built here run from Jump into Jump2 and the air attacks, from
 * UseWand through Charge and ChargeHold into the two ScrewDriver actions, and from the reaction
 * actions into DownAO and the two get-up actions.
 */
using System.Linq;
using ActionGame;
using LaSys;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace SyriVo
{
    public static class PlayerActionTable
    {
        /// <summary>
        /// Builds a new table on each call. Every motion key and every Actions name used below must
        /// resolve, or the lookup fails before the table is returned.
        /// </summary>
        public static ActionTable create_action_table(ContentManager Content)
        {
            // Read once at the start, so this list must already hold every key indexed below.
            var players_motion_list = Application.Scene.MotionList;

            ActionTable action_table = new ActionTable();

            // ---------------------------

            var kamae_action = action_table.add_action("Kamae");
            // The same SILVA_KAMAE motion is reused later by ChargeCancel and EditStand.
            kamae_action.Motion = players_motion_list["SILVA_KAMAE"];
            kamae_action.IsLoop = true;

            // ---------------------------

            var run_action = action_table.add_action("Run");
            run_action.Motion = players_motion_list["RUN_LOOP_SLOW"];
            // Two single-frame events at frames 4 and 29 of the looping run motion, one for each
            // foot.
            run_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_R, 4));
            run_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.FOOT_L, 29));
            run_action.IsLoop = true;
            // ---------------------------

            var red_dead = action_table.add_action("RedDead");
            // Shares the JUMP2 motion, the frame-27 RedDead event and CancelFrame 8 with Jump2,
            // but adds no sound, movement or jump events. It also keeps sub-action cancelling
            // disabled over 0 to 9999.
            red_dead.ActionCommand = ACTION_COMMAND.RedDead;
            red_dead.Motion = players_motion_list["JUMP2"];
            red_dead.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
            red_dead.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            red_dead.IsCancelEnable = false;
            red_dead.CancelFrame = 8;

            // ---------------------------

            var jump_action = action_table.add_action("Jump");
            jump_action.ActionCommand = ACTION_COMMAND.Jump;
            jump_action.Motion = players_motion_list["JUMP"];
            jump_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Jump, 4));
            jump_action.IsLoop = true;


            // Jump2 carries ACTION_COMMAND.RedDead, the same command as the RedDead action above.
            var jump2_action = action_table.add_action("Jump2");
            jump2_action.ActionCommand = ACTION_COMMAND.RedDead;
            jump2_action.Motion = players_motion_list["JUMP2"];
            jump2_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Jump, 4));
            jump2_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
            jump2_action.FrameEvents.Add(new JumpMoveFrameEvent(20, 0, 26));
            jump2_action.FrameEvents.Add(new JumpFrameEvent(50, 1, -1));
            jump2_action.IsCancelEnable = false;
            jump2_action.CancelFrame = 8;

            // Jump links to Jump2 with the three-argument add_shift. The wand and RPG_JK01 shifts
            // below use the four-argument overload, whose extra third value is 10 or 5 from Jump
            // and 20 from Jump2.
            jump_action.add_shift(10, 1000, jump2_action);


            var use_wand_air = action_table.add_action("UseWandAir");
            use_wand_air.ActionCommand = ACTION_COMMAND.UseWandAir;
            use_wand_air.Motion = players_motion_list["USE_WAND_AIR"];
            use_wand_air.IsCancelEnable = false;

            // Hit window 13.5 to 30, with escape enabled 15 to 30 inside it. Cancel opens at 13.5,
            // together with the hit, and runs 15 frames past its end to 45.
            use_wand_air.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable, 15, 30));
            use_wand_air.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameEnable, 0, 45));
            use_wand_air.FrameEvents.Add(new AttackFrameEvent("attack", 13.5f, 30, DefaultLodAttackInfo));
            use_wand_air.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameEnable, 13.5f, 45));

            use_wand_air.raise_flag(ActionFlag.WandOK);
            // When this motion ends it returns to Jump, not to Jump2, even when it was entered
            // from Jump2.
            use_wand_air.NextName = jump_action.Name;

            jump_action.add_shift(0, 1000, 10, use_wand_air);
            // From Jump2 the air wand is offered only over 0 to 27, which ends at frame 27, where
            // Jump2's RedDead event fires. Jump allows 0 to 1000.
            jump2_action.add_shift(0, 27, 20, use_wand_air);

            // ---------------------------

            var rpg = action_table.add_action("RPG_JK01");
            rpg.ActionCommand = ACTION_COMMAND.RPG_JK01;
            rpg.Motion = players_motion_list["RPG_JK01"];
            rpg.IsCancelEnable = false;

            // Timeline: the motion is stopped 0 to 27 while movement runs 0 to 26 and
            // DownsideCapture 1 to 26. Sound and RedDead fire at 27, then the large hit lands 31
            // to 35, with escape 31 to 35 and cancel 31 to 50. CancelFrameDisable covers 0 to 34,
            // so it overlaps the cancel window for frames 31 to 34.
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 27));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameDisable, 5));
            rpg.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 27));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 34));
            rpg.FrameEvents.Add(new JumpMoveFrameEvent(20, 0, 26));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.DownsideCapture, 1, 26));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 27));
            // Passes 3 as the first AttackInfo argument, where the wand attacks pass 2 and Sliding
            // passes 1, together with AttackDir.All. The front and back reactions use 0.5f where
            // DefaultLodAttackInfo uses 0.3f and 1.0f.
            rpg.FrameEvents.Add(new AttackFrameEvent("attack_large", 31, 35, new AttackInfo(3, AttackInfo.EffectType.LargeHit, AttackDir.All, new YarareInfo("YrrHF", 20, 0.5f, 0, 0.5f), new YarareInfo("YrrHB", 20, 0.5f, 0, 0.5f), new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameEnable, 31, 50));
            rpg.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable, 31, 35));
            rpg.CancelFrame = 0;

            jump_action.add_shift(0, 1000, 5, rpg);
            jump2_action.add_shift(0, 27, 20, rpg);

            // ---------------------------

            var look_up_action = action_table.add_action("LookUp");
            look_up_action.Motion = players_motion_list["LOOK_UP"];
            look_up_action.IsLoop = true;



            // The sound at 6 comes before the hit at 12.5 to 21. Escape opens at 14, inside the
            // hit, and cancel runs from 12.5 to 35.
            var use_wand_action = action_table.add_action("UseWand");
            use_wand_action.Motion = players_motion_list["USE_WAND"];
            use_wand_action.IsCancelEnable = false;
            use_wand_action.FrameEvents.Add(new AttackFrameEvent("attack", 12.5f, 21, DefaultLodAttackInfo));
            use_wand_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 6));
            use_wand_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable, 14, 21));
            use_wand_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameEnable, 12.5f, 35));

            // Same WandOK flag as UseWandAir.
            use_wand_action.raise_flag(ActionFlag.WandOK);


            // ---------------------------

            var charge_action = action_table.add_action("Charge");
            // Cancelling is locked here by CancelFrame -1, IsCancelEnable false and
            // CancelFrameDisable over 0 to 9999. ChargeHold repeats the same three settings, and
            // ActionSpeed 2 is also used by both ScrewDriver actions.
            charge_action.ActionCommand = ACTION_COMMAND.Charge;
            charge_action.Motion = players_motion_list["DAG_T01"];
            charge_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
            charge_action.ActionSpeed = 2;
            charge_action.CancelFrame = -1;
            charge_action.IsCancelEnable = false;
            // NextName is a plain string, so it may name ChargeHold before that action is added
            // further down. The Actions lookups, by contrast, need the target to exist already.
            charge_action.NextName = "ChargeHold";

            // In this table Charge is entered only from UseWand, starting at 40, which is after
            // UseWand's cancel window closes at 35.
            use_wand_action.add_shift(40, 1000, charge_action);

            // ---------------------------

            var charge_cancel = action_table.add_action("ChargeCancel");
            charge_cancel.ActionCommand = ACTION_COMMAND.ChargeCancel;
            charge_cancel.Motion = players_motion_list["SILVA_KAMAE"];
            charge_cancel.NextName = "Kamae";

            // Charge can be left for ChargeCancel anywhere in 0 to 1000, and ChargeCancel in turn
            // names Kamae as its next action.
            charge_action.add_shift(0, 1000, charge_cancel);

            // ---------------------------

            var charge_hold = action_table.add_action("ChargeHold");
            charge_hold.ActionCommand = ACTION_COMMAND.ChargeHold;
            charge_hold.Motion = players_motion_list["DAG_T01"];
            charge_hold.CancelFrame = -1;
            charge_hold.IsCancelEnable = false;
            charge_hold.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
            // NextName names the action itself alongside IsLoop. Its only outgoing shifts are to
            // ScrewDriver and ScrewDriverUp, and each is registered right after that target is
            // built below.
            charge_hold.NextName = "ChargeHold";
            charge_hold.IsLoop = true;
            // ---------------------------

            var screw_driver_level_action = action_table.add_action("ScrewDriver");
            // Carries ACTION_COMMAND.ChargeCancel, the same command as the ChargeCancel action.
            // ChargeCancel is reached from Charge, while this action is reached from ChargeHold.
            screw_driver_level_action.ActionCommand = ACTION_COMMAND.ChargeCancel;
            screw_driver_level_action.Motion = players_motion_list["RPG_KEN_S01"];
            screw_driver_level_action.IsCancelEnable = false;
            screw_driver_level_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
            // Movement starts at 20 and upward velocity at 33. Both end at 160, the same frame at
            // which the 20 to 160 hit window closes.
            screw_driver_level_action.FrameEvents.Add(new JumpMoveFrameEvent(15, 20, 160));
            screw_driver_level_action.FrameEvents.Add(new UpVelocityFrameEvent(15, 33, 160));
            screw_driver_level_action.ActionSpeed = 2;
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 16));
            screw_driver_level_action.FrameEvents.Add(new AttackFrameEvent("attack_wand", 20, 160, new AttackInfo(2, AttackInfo.EffectType.LargeHit, AttackDir.Mirror, new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
            screw_driver_level_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameEnable, 20, 180));
            // SuperArmor covers only 20 to 100 of the 20 to 160 hit window.
            screw_driver_level_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.SuperArmor, 20, 100));
            // The attack sound fires at 16, 28, 40, 56, 68, 80 and 92. These are steps of 12,
            // except for a 16-frame gap from 40 to 56.
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 28));
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 40));
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 56));
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 68));
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 80));
            screw_driver_level_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 92));

            screw_driver_level_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable, 33, 160));
            screw_driver_level_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubAction, 33, 160));
            // Looked up by name, so Jump must already be in the table. From 170 onward this action
            // can shift back to Jump, 10 frames after the hit and movement windows close at 160.
            screw_driver_level_action.add_shift(170, 9999, action_table.Actions["Jump"]);
            charge_hold.add_shift(0, 1000, screw_driver_level_action);
            // ---------------------------

            var screw_driver_up_action = action_table.add_action("ScrewDriverUp");
            // Carries the same events and values as ScrewDriver, in a different order, but uses
            // motion RPG_KEN_S02 and its own ScrewDriverUp command. Keeping the two in step means
            // editing both.
            screw_driver_up_action.ActionCommand = ACTION_COMMAND.ScrewDriverUp;
            screw_driver_up_action.Motion = players_motion_list["RPG_KEN_S02"];
            screw_driver_up_action.IsCancelEnable = false;
            screw_driver_up_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameDisable, 0, 9999));
            screw_driver_up_action.ActionSpeed = 2;
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 16));
            screw_driver_up_action.FrameEvents.Add(new JumpMoveFrameEvent(15, 20, 160));
            screw_driver_up_action.FrameEvents.Add(new UpVelocityFrameEvent(15, 33, 160));
            screw_driver_up_action.FrameEvents.Add(new AttackFrameEvent("attack_wand", 20, 160, new AttackInfo(2, AttackInfo.EffectType.LargeHit, AttackDir.Mirror, new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrHF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));

            screw_driver_up_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelFrameEnable, 20, 180));
            screw_driver_up_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.SuperArmor, 20, 100));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 28));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 40));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 56));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 68));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 80));
            screw_driver_up_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 92));
            screw_driver_up_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.EscapteFrameEnable, 33, 160));
            screw_driver_up_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubAction, 33, 160));
            screw_driver_up_action.add_shift(170, 9999, action_table.Actions["Jump"]);
            charge_hold.add_shift(0, 1000, screw_driver_up_action);

            // ---------------------------

            var crouch_action = action_table.add_action("Crouch");
            crouch_action.ActionCommand = ACTION_COMMAND.Crouch;
            crouch_action.Motion = players_motion_list["SYAG_00"];
            // The Crouching event over 0 to 9999 is also given to Sliding.
            crouch_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Crouching, 0, 9999));
            crouch_action.IsLoop = true;

            // Jump2 reaches Crouch only in the narrow 35 to 38 window, after its 0 to 27 windows
            // for the air attacks have closed.
            action_table.Actions["Jump2"].add_shift(35, 38, crouch_action);

            // This is the only shift into UseWand in the table, so the ground wand, and through it
            // Charge, is reached from Crouch.
            crouch_action.add_shift(0, 9999, action_table.Actions["UseWand"]);

            // ---------------------------


            var sliding_action = action_table.add_action("Sliding");
            // Reuses ACTION_COMMAND.RPG_JK01. Kamae, Run and Crouch register shifts to this
            // action, while Jump and Jump2 register shifts to the RPG_JK01 action.
            sliding_action.ActionCommand = ACTION_COMMAND.RPG_JK01;
            sliding_action.Motion = players_motion_list["RIS_SLK"];
            sliding_action.CancelFrame = -1;
            sliding_action.IsCancelEnable = false;

            // The low escape window of 14 to 30 matches the kick's hit window exactly, and the
            // sound at 6 comes before both.
            sliding_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.LowEscapteFrameEnable, 14, 30));
            sliding_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Crouching, 0, 9999));
            // The weakest hit in the table (first argument 1, AttackDir.Default). Its front and
            // back reactions are the low variants, YrrLowF and YrrLowB.
            sliding_action.FrameEvents.Add(new AttackFrameEvent("attack_kick_r", 14, 30, new AttackInfo(1, AttackInfo.EffectType.Default, AttackDir.Default, new YarareInfo("YrrLowF", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrLowB", 10, 0.3f, 0, 0.8f), new YarareInfo("YrrAir", 5, 0.3f, 38, 1), new YarareInfo("YrrAir", 5, 0.3f, 38, 1))));
            sliding_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.Attack, 6));

            // When the slide ends it goes to Crouch.
            sliding_action.NextName = crouch_action.Name;

            // ---------------------------
            action_table.Actions["Kamae"].add_shift(0, 1000, sliding_action);
            // Each of these three lookups needs its source action added above. All of them open
            // Sliding over 0 to 1000.
            action_table.Actions["Run"].add_shift(0, 1000, sliding_action);
            action_table.Actions["Crouch"].add_shift(0, 1000, sliding_action);


            // ---------------------------

            var win_action = action_table.add_action("Win");
            win_action.Motion = players_motion_list["GIRL_WIN_00"];

            var dead_action = action_table.add_action("Dead");
            dead_action.Motion = players_motion_list["DEAD_00"];
            // Cancel is locked from the start, and sub-action cancelling and attack frames are
            // disabled over 0 to 9999. RedDead fires at 40, and the PlayerMiss sound follows one
            // frame later at 41.
            dead_action.IsCancelEnable = false;
            dead_action.NextName = "";
            dead_action.CancelFrame = -1;
            dead_action.raise_flag(ActionFlag.DeadOK);
            dead_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));

            dead_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 40));
            dead_action.FrameEvents.Add(new SoundFrameEvent(SoundTrack.PlayerMiss, 41));
            dead_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));

            #region YARRARE

            // The names of these reaction actions are the strings passed to YarareInfo in the
            // attacks above and in DefaultLodAttackInfo. Renaming one means renaming the matching
            // strings.
            var yrrhf_action = action_table.add_action("YrrHF");
            yrrhf_action.Motion = players_motion_list["DM_HF1"];
            yrrhf_action.IsCancelEnable = false;
            yrrhf_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));

            var yrrhb_action = action_table.add_action("YrrHB");
            yrrhb_action.Motion = players_motion_list["DM_HB1"];
            yrrhb_action.IsCancelEnable = false;
            yrrhb_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
		
            var yrrlowf_action = action_table.add_action("YrrLowF");
            yrrlowf_action.Motion = players_motion_list["DML_F1"];
            yrrlowf_action.IsCancelEnable = false;
            yrrlowf_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            // Unlike YrrHF and YrrHB, both low reactions also disable attack frames over 0 to
            // 9999.
            yrrlowf_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));

            var yrrlowb_action = action_table.add_action("YrrLowB");
            yrrlowb_action.Motion = players_motion_list["DML_B0"];
            yrrlowb_action.IsCancelEnable = false;
            yrrlowb_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            yrrlowb_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));

            var yrrair_action = action_table.add_action("YrrAir");
            // The motion is stopped 0 to 32 and RedDead fires at 32, with Muteki and disabled
            // attack frames held throughout. NextName hands over to DownAO, which is added after
            // this region.
            yrrair_action.Motion = players_motion_list["FL_DW00"];
            yrrair_action.IsCancelEnable = false;
            yrrair_action.CancelFrame = -1;
            yrrair_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            yrrair_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            yrrair_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.RedDead, 32));
            yrrair_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.StopMotion, 0, 32));
            yrrair_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
            yrrair_action.NextName = "DownAO";
            #endregion

            // ---------------------------


            var getup_ao_action = action_table.add_action("GetupAO");
            getup_ao_action.ActionCommand = ACTION_COMMAND.GETUP;
            getup_ao_action.Motion = players_motion_list["AO_GETUP_02"];
            getup_ao_action.IsCancelEnable = false;
            // Cancel frame 35, where GetupAO180 uses 15.
            getup_ao_action.CancelFrame = 35;
            getup_ao_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            getup_ao_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));

            // ---------------------------


            var getup_ao_action180 = action_table.add_action("GetupAO180");
            // Uses the YarareRoll command and raises MaliceTimerOK, neither of which GetupAO does.
            getup_ao_action180.ActionCommand = ACTION_COMMAND.YarareRoll;
            getup_ao_action180.Motion = players_motion_list["DT_01"];
            getup_ao_action180.IsCancelEnable = false;
            getup_ao_action180.CancelFrame = 15;
            getup_ao_action180.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            getup_ao_action180.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            getup_ao_action180.raise_flag(ActionFlag.MaliceTimerOK);

            // ---------------------------

            var down_ao_action = action_table.add_action("DownAO");
            // A looping state with the PoolOK flag, Muteki and disabled attack frames, entered
            // through YrrAir's NextName.
            down_ao_action.Motion = players_motion_list["DW_00"];
            down_ao_action.IsCancelEnable = false;
            down_ao_action.CancelFrame = -1;
            down_ao_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.CancelSubActionDisable, 0, 9999));
            down_ao_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.Muteki, 0, 9999));
            down_ao_action.FrameEvents.Add(new FrameEvent((int)ACTION_ID.AttackFrameDisable, 0, 9999));
            down_ao_action.IsLoop = true;
            down_ao_action.raise_flag(ActionFlag.PoolOK);

            // Both get-up actions are registered over the same 0 to 9999 range. They differ in
            // ActionCommand, GETUP versus YarareRoll.
            down_ao_action.add_shift(0, 9999, getup_ao_action);
            down_ao_action.add_shift(0, 9999, getup_ao_action180);

            // ---------------------------


            var enbu_action = action_table.add_action("Enbu");
            // Enbu and EditStand below are looping actions with cancel locked, and no shift in
            // this table leads into or out of them.
            enbu_action.Motion = players_motion_list["BECKY_PANKING"];
            enbu_action.IsCancelEnable = false;
            enbu_action.CancelFrame = -1;
            enbu_action.IsLoop = true;

            // ---------------------------


            var edit_stand_action = action_table.add_action("EditStand");
            // Same SILVA_KAMAE motion as Kamae, but with IsCancelEnable false and CancelFrame -1,
            // and without the shift to Sliding.
            edit_stand_action.Motion = players_motion_list["SILVA_KAMAE"];
            edit_stand_action.IsCancelEnable = false;
            edit_stand_action.CancelFrame = -1;
            edit_stand_action.IsLoop = true;

            return action_table;

        }
        
        /// <summary>
        /// Hit settings passed to both UseWandAir and UseWand. As a static field initializer it has
        /// run by the time create_action_table reads the field. Compared with the RPG_JK01 hit, it
        /// passes 2 instead of 3 and no AttackDir argument. Its front and back reactions use 0.3f
        /// and 1.0f, while both falldown slots point to YrrAir with the same values as the other
        /// attacks.
        /// </summary>
        static AttackInfo DefaultLodAttackInfo = new AttackInfo(2, AttackInfo.EffectType.LargeHit,
                                                                    yarare_front: new YarareInfo("YrrHF", 20.0f, 0.3f, 0.0f, 1.0f),
                                                                    yarare_back: new YarareInfo("YrrHB", 20.0f, 0.3f, 0.0f, 1.0f),
                                                                    yarare_high_falldown: new YarareInfo("YrrAir", 5.0f, 0.3f, 38, 1.0f),
                                                                    yarare_low_falldown: new YarareInfo("YrrAir", 5.0f, 0.3f, 38, 1.0f));
    }
}
