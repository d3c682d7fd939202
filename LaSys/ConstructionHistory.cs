namespace LaSys
{
    /// <summary>
    /// How far along its construction history a shell is evaluated: the editor's modes
    /// (ENone to EResult) and the named stages passed to AttachContext.update_shell.
    /// </summary>
    public enum ConstructionHistory
    {
        ENone,
        EModeling,
        EAnimation,
        EResult,
        SK_SET_MODEL_AND_WORLD_MAT,
        EDIT_VTX_CHAIN_SHAPE,
        History,
    }
}
