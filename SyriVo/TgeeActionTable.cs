/*
 * Builds a table with a looping idle "Kamae", an "Attack" of 280 total frames with five staggered
 * attack events, and an "Attack2" whose five events are all active over 0 to 9999.
 */
using ActionGame;


namespace SyriVo
{
	/// <summary>
	/// チャージの動作を定義します
	/// </summary>
	public static class	TgeeActionTable
	{
		//!< @brief アクションテーブルを生成します
		public static ActionTable create_action_table( Microsoft.Xna.Framework.Content.ContentManager Content )
		{
			ActionTable	at = new	ActionTable();

			//!< @brief 待機モーション
			ActionNode	action;
			action		= at.add_action( "Kamae" );
			action.IsLoop = true;

			//!< @brief 攻撃モーション
			action		 = at.add_action( "Attack" );
			// Each stage starts 20 frames after the previous one and lasts 177 frames. Stage 1
			// covers 3 to 180 and stage 5 covers 83 to 260, so all five overlap from 83 to 180.
			// The last stage ends 20 frames before TotalFrame.
			action.FrameEvents.Add( new AttackFrameEvent( "attack_1",   3f, 180f, StaticInfoTable.NormalAttack ) ); //攻撃中(１段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_2",  23f, 200f, StaticInfoTable.NormalAttack ) ); //攻撃中(２段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_3",  43f, 220f, StaticInfoTable.NormalAttack ) ); //攻撃中(３段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_4",  63f, 240f, StaticInfoTable.NormalAttack ) ); //攻撃中(４段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_5",  83f, 260f, StaticInfoTable.NormalAttack ) ); //攻撃中(５段階目)
			action.TotalFrame	= 280;

			//!< @brief 連打して攻撃力が上がった時のモーション


			action		= at.add_action( "Attack2" );
			// Uses the same five event names as Attack, but every stage spans 0 to 9999, so all
			// five are active together from the start.
			action.FrameEvents.Add( new AttackFrameEvent( "attack_1",   0f, 9999f, StaticInfoTable.NormalAttack ) ); //攻撃中(１段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_2",   0f, 9999f, StaticInfoTable.NormalAttack ) ); //攻撃中(２段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_3",   0f, 9999f, StaticInfoTable.NormalAttack ) ); //攻撃中(３段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_4",   0f, 9999f, StaticInfoTable.NormalAttack ) ); //攻撃中(４段階目)
			action.FrameEvents.Add( new AttackFrameEvent( "attack_5",   0f, 9999f, StaticInfoTable.NormalAttack ) ); //攻撃中(５段階目)
			// NextName is set explicitly to the empty string for this action only.
			action.NextName = "";

			return	at;
		}
	}
}
