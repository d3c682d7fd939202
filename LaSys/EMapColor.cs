namespace LaSys
{
    /// <summary>
    /// Cell kinds as the stage objects mark the map: an empty cell (Aki), the cell a resting pot
    /// fills, and a cell an enemy fills (Danger), which breaks a pot landing on it.
    /// </summary>
    public enum EMapColor
    {
        None = 0,
        Aki = 0,
        Danger = 4,
        Block = 6,
    }
}
