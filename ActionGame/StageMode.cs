/*
 * Numbers stage modes from 0 to 6, with several aliases sharing each value; Count is 7.
 */
namespace ActionGame
{
    using LaSys;

    public enum StageMode
    {
        tutorial,
        /// <summary>
        /// Aliases are equal values, so a switch cannot case two names of one mode.
        /// </summary>
        Free = tutorial,
        Practice = tutorial,
        easy,
        NewGame = easy,
        Easy = easy,
        normal,
        ChallengeMode = normal,
        Normal = normal,
        hard,
        ShortApChallenge = hard,
        Hard = hard,
        extra,
        EditNum = extra,
        ExtraMode = extra,
        vs,
        VSBattle = vs,
        VSMode = vs,
        gallery,
        Gallery = gallery,
        Edit = gallery,
        DEMO = gallery,
        StatusOpenSim = gallery,
        Count
    }
}
