namespace LaSys
{
    /// <summary>
    /// Eyeball scale and position offsets (of a skeleton, or of one shell shape at weight 1).
    /// </summary>
    public class ShellEyeParam
    {
        public FloatObj m_eyeScale = new FloatObj(0);
        public Vector3Obj m_eyePos = new Vector3Obj(Microsoft.Xna.Framework.Vector3.Zero);
    }
}
