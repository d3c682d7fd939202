namespace LaSys
{
    /// <summary>
    /// The stage map's cell kinds that the actions break, build and kick.
    /// </summary>
    public static class Block
    {
        public enum ID
        {
            Air = 0,
            // A brick: broken by hits, reborn by RevivalBlock.
            Block = 1,
            // A brick being built (or reborn); it turns into Block or Air.
            Temporary = 5,
            // A pot's or crate's cell (EMapColor.Block); kicking it plays the pot effect.
            Treasure = 6,
        }
    }
}
