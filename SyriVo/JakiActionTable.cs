/*
 * Builds an action table of two looping actions in which the idle "Kamae" also carries an attack
 * event, "attack_0". As a result, both Kamae and "Attack" register a NormalAttack event over the
 * range 0 to 9999.
 */
using ActionGame;


namespace SyriVo
{
	/// <summary>
	/// ジャキの動作を定義します
	/// </summary>
	public static class	JakiActionTable
	{
		//!< @brief アクションテーブルを生成します
		public static ActionTable create_action_table( Microsoft.Xna.Framework.Content.ContentManager Content )
		{
			ActionTable	at = new	ActionTable();

			//!< @brief 待機モーション
			ActionNode	action;
			action		= at.add_action( "Kamae" );
			action.IsLoop = true;
			action.FrameEvents.Add( new AttackFrameEvent( "attack_0", 0f, 9999f, StaticInfoTable.NormalAttack ) );

			//!< @brief 攻撃モーション
			action		= at.add_action( "Attack" );
			action.IsLoop = true;
			action.FrameEvents.Add( new AttackFrameEvent( "attack", 0f, 9999f, StaticInfoTable.NormalAttack ) );

			return	at;
		}
	}
}
