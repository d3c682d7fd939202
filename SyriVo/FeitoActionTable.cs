/*
 * Builds one character's action table: a looping idle action "Kamae" with no events, and a looping
 * "Attack" action with a single "attack" event over 0 to 9999 that uses the shared NormalAttack
 * info.
 */
using ActionGame;


namespace SyriVo
{
	/// <summary>
	/// フェイトの動作を定義します
	/// </summary>
	public static class	FeitoActionTable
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
			action		= at.add_action( "Attack" );
			action.IsLoop = true;
			action.FrameEvents.Add( new AttackFrameEvent( "attack", 0f, 9999f, StaticInfoTable.NormalAttack ) );

			return	at;
		}
	}
}
