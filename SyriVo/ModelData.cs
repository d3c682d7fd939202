/*
 * Holds two static tables of SModelNode entries that pair model paths with
 * LaSkeleton.SKELETON_INDEX values. s_ezChar uses paths under STN_ARC and gives each one a single
 * named index. s_ezChar3Sebo uses paths under STN_ARC_3SEBO. Each of its entries adds a second
 * index written as a cast integer, an EXYZ axis of EX or EY, and a float from 1.2 to 4.3. The
 * tables are fixed at type initialisation and hold no other logic.
 */
using LaSys;

namespace SyriVo
{
    /// <summary>
    /// s_ezChar has 19 entries. s_ezChar3Sebo has the same 19 names plus ARC_SEBO_M, making 20. In
    /// s_ezChar, ARC_SEBO_B and ARC_SEBO_T share _544_sebone. In s_ezChar3Sebo the three SEBO
    /// entries instead use cast integer indices as their first index and share one cast second
    /// index. C# accepts any integer cast to an enum, so these casts compile whether or not the
    /// enum names the value. Several entries in s_ezChar3Sebo share a second index.
    /// </summary>
    class ModelData
    {
        // 館CHAR
        public static SModelNode[] s_ezChar = {
              new SModelNode("STN_ARC/ARC_HIZA_L", LaSkeleton.SKELETON_INDEX._544_momo_L)
            , new SModelNode("STN_ARC/ARC_HIZA_R", LaSkeleton.SKELETON_INDEX._544_momo_R)
            , new SModelNode("STN_ARC/ARC_KAKA_L", LaSkeleton.SKELETON_INDEX._544_suneL)
            , new SModelNode("STN_ARC/ARC_KAKA_R", LaSkeleton.SKELETON_INDEX._544_suneR)
            , new SModelNode("STN_ARC/ARC_KAO", LaSkeleton.SKELETON_INDEX._544_kao)
            , new SModelNode("STN_ARC/ARC_KATA_L", LaSkeleton.SKELETON_INDEX._544_kataL)
            , new SModelNode("STN_ARC/ARC_KATA_R", LaSkeleton.SKELETON_INDEX._544_kataR)
            , new SModelNode("STN_ARC/ARC_KOSI", LaSkeleton.SKELETON_INDEX._544_kosi)
            , new SModelNode("STN_ARC/ARC_KUBI", LaSkeleton.SKELETON_INDEX._544_kubi)
            , new SModelNode("STN_ARC/ARC_MOMO_L", LaSkeleton.SKELETON_INDEX._544_haraL)
            , new SModelNode("STN_ARC/ARC_MOMO_R", LaSkeleton.SKELETON_INDEX._544_haraR)
            , new SModelNode("STN_ARC/ARC_SEBO_B", LaSkeleton.SKELETON_INDEX._544_sebone)
            , new SModelNode("STN_ARC/ARC_SEBO_T", LaSkeleton.SKELETON_INDEX._544_sebone)
            , new SModelNode("STN_ARC/ARC_TE_L", LaSkeleton.SKELETON_INDEX._544_teL)
            , new SModelNode("STN_ARC/ARC_TE_R", LaSkeleton.SKELETON_INDEX._544_teR)
            , new SModelNode("STN_ARC/ARC_TUMA_L", LaSkeleton.SKELETON_INDEX._544_tumaL)
            , new SModelNode("STN_ARC/ARC_TUMA_R", LaSkeleton.SKELETON_INDEX._544_tumaR)
            , new SModelNode("STN_ARC/ARC_UDE_R", LaSkeleton.SKELETON_INDEX._544_udeR)
            , new SModelNode("STN_ARC/ARC_UDE_L", LaSkeleton.SKELETON_INDEX._544_udeL)
        };


        // 館CHAR用ダミースケルトン
        public static SModelNode[] s_ezChar3Sebo = {
              new SModelNode("STN_ARC_3SEBO/ARC_HIZA_L", 
                             LaSkeleton.SKELETON_INDEX._544_momo_L, 
                             (LaSkeleton.SKELETON_INDEX)115, 
                             EXYZ.EX, 
                             4.3f)

            , new SModelNode("STN_ARC_3SEBO/ARC_HIZA_R", 
                             LaSkeleton.SKELETON_INDEX._544_momo_R, 
                             (LaSkeleton.SKELETON_INDEX)116, 
                             EXYZ.EX, 
                             4.3f)


            , new SModelNode("STN_ARC_3SEBO/ARC_KAKA_L", 
                             LaSkeleton.SKELETON_INDEX._544_suneL, 
                             (LaSkeleton.SKELETON_INDEX)117, 
                             EXYZ.EY, 
                             1.3f)

            , new SModelNode("STN_ARC_3SEBO/ARC_KAKA_R", 
                             LaSkeleton.SKELETON_INDEX._544_suneR, 
                             (LaSkeleton.SKELETON_INDEX)118, 
                             EXYZ.EY, 
                             1.3f)


            , new SModelNode("STN_ARC_3SEBO/ARC_KAO", 
                             LaSkeleton.SKELETON_INDEX._544_kao, 
                             (LaSkeleton.SKELETON_INDEX)102, 
                             EXYZ.EY, 
                             2f)

            , new SModelNode("STN_ARC_3SEBO/ARC_KATA_L", 
                             LaSkeleton.SKELETON_INDEX._544_kataL, 
                             (LaSkeleton.SKELETON_INDEX)107, 
                             EXYZ.EY, 
                             2.4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_KATA_R", 
                             LaSkeleton.SKELETON_INDEX._544_kataR, 
                             (LaSkeleton.SKELETON_INDEX)108, 
                             EXYZ.EY, 
                             2.4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_KOSI", 
                             LaSkeleton.SKELETON_INDEX._544_kosi, 
                             (LaSkeleton.SKELETON_INDEX)99, 
                             EXYZ.EY, 
                             2.2f)

            , new SModelNode("STN_ARC_3SEBO/ARC_KUBI", 
                             LaSkeleton.SKELETON_INDEX._544_kubi, 
                             (LaSkeleton.SKELETON_INDEX)101, 
                             EXYZ.EY, 
                             1.3f)

            , new SModelNode("STN_ARC_3SEBO/ARC_MOMO_L", 
                             LaSkeleton.SKELETON_INDEX._544_haraL, 
                             (LaSkeleton.SKELETON_INDEX)115, 
                             EXYZ.EX, 
                             4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_MOMO_R", 
                             LaSkeleton.SKELETON_INDEX._544_haraR, 
                             (LaSkeleton.SKELETON_INDEX)115, 
                             EXYZ.EX, 
                             4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_SEBO_B", 
                             (LaSkeleton.SKELETON_INDEX)121, 
                             (LaSkeleton.SKELETON_INDEX)100, 
                             EXYZ.EY, 
                             4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_SEBO_M", 
                             (LaSkeleton.SKELETON_INDEX)122, 
                             (LaSkeleton.SKELETON_INDEX)100, 
                             EXYZ.EY, 
                             4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_SEBO_T", 
                             (LaSkeleton.SKELETON_INDEX)123, 
                             (LaSkeleton.SKELETON_INDEX)100, 
                             EXYZ.EY, 
                             4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_TE_L", 
                             LaSkeleton.SKELETON_INDEX._544_teL, 
                             (LaSkeleton.SKELETON_INDEX)107, 
                             EXYZ.EX, 
                             2.4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_TE_R", 
                             LaSkeleton.SKELETON_INDEX._544_teR, 
                             (LaSkeleton.SKELETON_INDEX)107, 
                             EXYZ.EX, 
                             2.4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_TUMA_L", 
                             LaSkeleton.SKELETON_INDEX._544_tumaL, 
                             (LaSkeleton.SKELETON_INDEX)119, 
                             EXYZ.EY, 
                             1.2f)

            , new SModelNode("STN_ARC_3SEBO/ARC_TUMA_R", 
                             LaSkeleton.SKELETON_INDEX._544_tumaR, 
                             (LaSkeleton.SKELETON_INDEX)120, 
                             EXYZ.EY, 
                             1.2f)

            , new SModelNode("STN_ARC_3SEBO/ARC_UDE_R", 
                             LaSkeleton.SKELETON_INDEX._544_udeR, 
                             (LaSkeleton.SKELETON_INDEX)107, 
                             EXYZ.EX, 
                             2.4f)

            , new SModelNode("STN_ARC_3SEBO/ARC_UDE_L", 
                             LaSkeleton.SKELETON_INDEX._544_udeL, 
                             (LaSkeleton.SKELETON_INDEX)107, 
                             EXYZ.EX, 
                             2.4f)
        };
    }
}
