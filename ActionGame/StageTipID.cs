/*
 * Numbers stage tip kinds; None is 0, so it is the default.
 */
namespace ActionGame
{
    using LaSys;

    public enum StageTipID
    {
        None,

        Renga,
        Block,
        WakuBlock,
        TekiBlock,
        AfterRenga,
        ActorEdge,
        CrearBlock
    }
}
