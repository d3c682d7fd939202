/*
 * Bundles one attack's damage, hit effect, push direction, optional reaction group and a table of
 * hit reactions. Each constructor builds a fresh four-slot table and fills it from its arguments
 * in the fixed order ground front, ground back, air front, air back. Fields a constructor does not
 * take keep their defaults, so callers choose an overload by how much they need to set.
 */
namespace ActionGame
{
    /// <summary>
    /// 攻撃時に扱うデータ構造
    /// </summary>
    public class AttackInfo
    {
        /// <summary> 攻撃力 </summary>
        public int Damage;

        /// <summary> エフェクト </summary>
        public EffectType Effect;

        /// <summary> やられ情報 </summary>
        public YarareInfo[] YarareInfo;
        
        /// <summary> 力を与える向き </summary>
        public AttackDir Dir;

        /// <summary> 同一の攻撃に対してHitしたものに対しても異なるやられを指定する </summary>
        public string YarareGroupName;

        /// <summary>
        /// Values double as indexes into the YarareInfo array; Max is the slot count, 4, not a
        /// reaction of its own.
        /// </summary>
        public enum YarareType
        {
            GroundFront,
            GroundBack,
            AirFront,
            AirBack,
            Max,
        }

        /// <summary>
        /// Only two distinct values exist: Default, Normal and Weak all equal None (0), while
        /// Strong, LargeHit and HIT_HARD all equal BreakBlock (1), so code cannot tell the aliases
        /// apart.
        /// </summary>
        public enum EffectType
        {
            None,
            Default = None,
            Normal = None,
            Weak = None,
            BreakBlock,
            Strong = BreakBlock,
            LargeHit = BreakBlock,
            HIT_HARD = BreakBlock,
        }

        /// <summary>
        /// Dir keeps its default value and YarareGroupName stays null with this overload; no
        /// reaction argument is checked, so null entries are stored as given.
        /// </summary>
        public AttackInfo(int damege,
            YarareInfo groundFront, YarareInfo groundBack,
            YarareInfo airFront, YarareInfo airBack)
        {
            Damage = damege;
            // Indexed by YarareType; the array always has exactly Max entries, one per ground or
            // air and front or back case.
            YarareInfo = new YarareInfo[(int)YarareType.Max];
            YarareInfo[(int)YarareType.GroundFront] = groundFront;
            YarareInfo[(int)YarareType.GroundBack] = groundBack;
            YarareInfo[(int)YarareType.AirFront] = airFront;
            YarareInfo[(int)YarareType.AirBack] = airBack;
        }

        /// <summary>
        /// Same as above with an effect type; the earlier overload leaves Effect as None.
        /// </summary>
        public AttackInfo(int damege, EffectType effect,
            YarareInfo yarare_front, YarareInfo yarare_back,
            YarareInfo yarare_high_falldown, YarareInfo yarare_low_falldown)
        {
            Damage = damege;
            Effect = effect;
            YarareInfo = new YarareInfo[(int)YarareType.Max];
            YarareInfo[(int)YarareType.GroundFront] = yarare_front;
            YarareInfo[(int)YarareType.GroundBack] = yarare_back;
            // The high falldown reaction fills the air-front slot and the low falldown one fills
            // the air-back slot, by argument position.
            YarareInfo[(int)YarareType.AirFront] = yarare_high_falldown;
            YarareInfo[(int)YarareType.AirBack] = yarare_low_falldown;
        }

        /// <summary>
        /// Sets Dir as well, but YarareGroupName still stays null.
        /// </summary>
        public AttackInfo(int damege, EffectType effect, AttackDir dir,
            YarareInfo groundFront, YarareInfo groundBack,
            YarareInfo airFront, YarareInfo airBack)
        {
            Damage = damege;
            Effect = effect;
            Dir = dir;
            YarareInfo = new YarareInfo[(int)YarareType.Max];
            YarareInfo[(int)YarareType.GroundFront] = groundFront;
            YarareInfo[(int)YarareType.GroundBack] = groundBack;
            YarareInfo[(int)YarareType.AirFront] = airFront;
            YarareInfo[(int)YarareType.AirBack] = airBack;
        }
        
        /// <summary>
        /// Group name lets hits from one attack pick different reactions.
        /// </summary>
        public AttackInfo(int damege, EffectType effect, AttackDir dir, string yarareGroupName,
            YarareInfo groundFront, YarareInfo groundBack,
            YarareInfo airFront, YarareInfo airBack)
        {
            Damage = damege;
            Effect = effect;
            Dir = dir;
            // A null group name gives the same result as the overloads without one.
            YarareGroupName = yarareGroupName;
            YarareInfo = new YarareInfo[(int)YarareType.Max];
            YarareInfo[(int)YarareType.GroundFront] = groundFront;
            YarareInfo[(int)YarareType.GroundBack] = groundBack;
            YarareInfo[(int)YarareType.AirFront] = airFront;
            YarareInfo[(int)YarareType.AirBack] = airBack;
        }
    }
}
