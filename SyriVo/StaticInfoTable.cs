/*
 * Holds NormalAttack, the one AttackInfo instance that each action table here attaches to its
 * attack events; its four YarareInfo entries form two identical pairs.
 */
using ActionGame;


namespace SyriVo
{
	/// <summary>
	/// 攻撃判定情報の一覧
	/// </summary>
	public static class StaticInfoTable
	{
		public static AttackInfo NormalAttack = new AttackInfo( 2, AttackInfo.EffectType.Normal, AttackDir.SELF_MAX,
				new YarareInfo( "YrrHF", 10f, 0.3f, 0f,  0.8f ),
				new YarareInfo( "YrrHF", 10f, 0.3f, 0f,  0.8f ),
				new YarareInfo( "YrrAir",  5f, 0.3f, 38f, 1.0f ),
				new YarareInfo( "YrrAir",  5f, 0.3f, 38f, 1.0f )
		);
	}
}
