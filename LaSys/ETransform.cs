namespace LaSys
{
    /// <summary>
    /// Which part of a transform an edit works on; the ETransform_ names are the editor's
    /// spelling of the same three.
    /// </summary>
    public enum ETransform
    {
        Scale,
        Rotation,
        Translation,
        ETransform_SCL = Scale,
        ETransform_ROT = Rotation,
        ETransform_WLD = Translation,
    }
}
