namespace ActionGame
{
    using LaSys;

    /// <summary>
    /// Defines the categories that SoundManager use.
    /// </summary>
    internal enum SoundCategory
    {
        /// <summary>
        /// There are no category specified.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The 2D sound effect and moving objects can be include.
        /// </summary>
        Effect = 1,

        /// <summary>
        /// The music be play endless shuffle when not finding it.
        /// These only have Intro or Loop, don't play it concurrency.
        /// </summary>
        Music = 2,

        /// <summary>
        /// The count of category is 3.
        /// If you add a category, please change this value.
        /// </summary>
        Count = 3,
    }

    /// <summary>
    /// Defines the settings that SoundManager use.
    /// </summary>
    public enum SoundTrack
    {
        //===================================================//
        // Effect.//
        //===================================================//
        /// <summary>
        /// なみ.
        /// </summary>
        Nami = 0,

        /// <summary>
        /// 海賊旗.
        /// </summary>
        Pirates,
        
        /// <summary>
        /// ブレイク（草地）.
        /// </summary>
        BrakeGrass,

        /// <summary>
        /// ブレイク（ブロック）.
        /// </summary>
        BrakeBlock,
        
        /// <summary>
        /// 足音（小）.
        /// </summary>
        Foot,
        
        /// <summary>
        /// 着地.
        /// </summary>
        Ground,
        
        /// <summary>
        /// ダウン.
        /// </summary>
        Down,
        PlayerMiss = Down,

        /// <summary>
        /// 生成（小）.
        /// </summary>
        MakeBlock01,

        /// <summary>
        /// 生成（小）.
        /// </summary>
        MakeBlock02,

        /// <summary>
        /// ビューン.
        /// </summary>
        Whoosh01,
        Attack = Whoosh01,

        /// <summary>
        /// 直接攻撃.
        /// </summary>
        BrakeEnemy01,

        /// <summary>
        /// 敵破壊.
        /// </summary>
        BrakeWood01,

        /// <summary>
        /// ドーン.
        /// </summary>
        OpenGate,

        /// <summary>
        /// 銅鑼.
        /// </summary>
        Bound01,

        /// <summary>
        /// ジャンプ_仮.
        /// </summary>
        Jump,
        JUMP = Jump,

        /// <summary>
        /// ニードル攻撃.
        /// </summary>
        Needle,

        /// <summary>
        /// シャキン.
        /// </summary>
        Same,

        /// <summary>
        /// SE1.
        /// </summary>
        Win01,

        //===================================================//
        // Boss Effect.//
        //===================================================//
        /// <summary>
        /// 足音（小）.
        /// </summary>
        BossFoot,

        /// <summary>
        /// ブレイク（ブロック）.
        /// </summary>
        BossBrakeBlock,

        /// <summary>
        /// ダウン.
        /// </summary>
        BossDown,
        GIRL_FALLING_DOWN = BossDown,
        SHOUT = BossDown,

        /// <summary>
        /// ビューン.
        /// </summary>
        BossWhoosh01,
        HIT_MIDDLE_SLASH = BossWhoosh01,
        SELECT = BossWhoosh01,

        /// <summary>
        /// 着地.
        /// </summary>
        BossGround,

        /// <summary>
        /// ジャンプ（大）.
        /// </summary>
        BossJump,

        //===================================================//
        // Menu Effect.//
        //===================================================//
        /// <summary>
        /// アバター取得.
        /// </summary>
        GetAvatar,

        /// <summary>
        /// やられ.
        /// </summary>
        Dead01,

        /// <summary>
        /// カーソル音.
        /// </summary>
        Cursor,
        se_10 = Cursor,

        /// <summary>
        /// 決定音.
        /// </summary>
        Decide,
        Se_ok = Decide,
        SE_CHECK = Decide,
        SE_WS_222_0001 = Decide,
        se_04 = Decide,

        //===================================================//
        // Music.//
        //===================================================//
        /// <summary>
        /// タイトルBGM.
        /// </summary>
        BGM_Title,
        Bgm_title = BGM_Title,

        /// <summary>
        /// ステージBGM.
        /// </summary>
        BGM_Stage,
        bgm_11 = BGM_Stage,

        /// <summary>
        /// ジングルBGM.
        /// </summary>
        BGM_Jingle,

        //===================================================//
        // 追加分.//
        //===================================================//

        /// <summary>
        /// 唾吐き音.
        /// </summary>
        Spit,

        /// <summary>
        /// 開けゴーレム.
        /// </summary>
        OpenKiba,

        /// <summary>
        /// 1UP獲得.
        /// </summary>
        ONE_UP,

        /// <summary>
        /// コイン獲得.
        /// </summary>
        COIN,
              
        /// <summary>
        /// ギャラリーBGM.
        /// </summary>
        BGM_gallery,
        bgm_05 = BGM_gallery,

        /// <summary>
        /// ベッキー音声（攻撃・声）.
        /// </summary>
        BECKY_ATTACK_VOICE,

        /// <summary>
        /// ベッキー音声（強攻撃・声）.
        /// </summary>
        BECKY_STRONG_ATTACK_VOICE,

        /// <summary>
        /// ベッキー音声（ためコマンド・声）.
        /// </summary>
        BECKY_CHARGE_VOICE,
        //===================================================//
        /// <summary>
        /// The count of track is 39.
        /// If you add a track, please change this value.
        /// </summary>
        Count = 39
    }
}
