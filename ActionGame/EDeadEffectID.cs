namespace ActionGame
{
    /// <summary>
    /// Scene.add_dead_effect IDs.
    /// </summary>
    public enum EDeadEffectID
    {
        Noropppy = 7,
    }
}
