namespace LaSys
{
    /// <summary>
    /// Hit-box sizes of one body type, kept in the order BoneData lists them.
    /// </summary>
    public class BoneInfo
    {
        public float[] m_values;

        public BoneInfo(params float[] values)
        {
            m_values = values;
        }
    }
}
