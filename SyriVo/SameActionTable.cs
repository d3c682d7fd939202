/*
 * Builds an action table in which both looping actions, idle "Kamae" and "Attack", carry a plain
 * FrameEvent with id 9 over 0 to 9999, followed by a NormalAttack event.
 */
using ActionGame;


namespace SyriVo
{
	/// <summary>
	/// シュナイ、ギアの動作を定義します
	/// </summary>
	public static class	SameActionTable
	{
		//!< @brief アクションテーブルを生成します
		public static ActionTable create_action_table( Microsoft.Xna.Framework.Content.ContentManager Content )
		{
			ActionTable	at = new	ActionTable();

			//!< @brief 待機モーション
			ActionNode	action;
			// add_action returns the new node, and the same local is reused to configure each
			// action in turn.
			action = at.add_action( "Kamae" );
			action.IsLoop = true;
			//武器出すフレーム
			action.FrameEvents.Add( new FrameEvent( 9, 0f, 9999f ) );

			//DashAttack
			action.FrameEvents.Add( new AttackFrameEvent( "attack_0", 0f, 9999f, StaticInfoTable.NormalAttack ) );

			//!< @brief 攻撃モーション【ジャンプ段階】【初段】
			action		= at.add_action( "Attack" );
			action.IsLoop = true;
			//武器出すフレーム
			action.FrameEvents.Add( new FrameEvent( 9, 0f, 9999f ) );
			// The event named "attack" here differs from the "attack_0" on Kamae.
			action.FrameEvents.Add( new AttackFrameEvent( "attack", 0f, 9999f, StaticInfoTable.NormalAttack ) );

			return	at;
		}
	}
}
