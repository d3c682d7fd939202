namespace ActionGame
{
    /// <summary>
    /// アクターのやられ情報
    /// </summary>
    public class YarareInfo
    {
        /// <summary> 再生するアクション名 </summary>
        public string ActionName;

        /// <summary> ノックバックのパワー </summary>
        public float KnockBackPower;

        /// <summary> ノックバックの移動時間(この時間でPowerの移動量に達すると終了する) </summary>
        public float KnockBackTime;

        /// <summary> やられ中に上昇する高さ </summary>
        public float Rise;

        /// <summary> やられ終了時の硬直時間 </summary>
        public float Stiff;

        /// <summary>
        /// Knock-back lasts KnockBackTime and covers KnockBackPower of movement; Rise is the height
        /// gained during it.
        /// </summary>
        public YarareInfo(string name, float knockBackPower, float knockBackTime, float rise, float stiff)
        {
            ActionName = name;
            KnockBackPower = knockBackPower;
            KnockBackTime = knockBackTime;
            Rise = rise;
            Stiff = stiff;
        }
    }
}
