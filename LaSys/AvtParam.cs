namespace LaSys
{
    /// <summary>
    /// One saved value of an avatar window: bool, float, int, Vector3 or string.
    /// </summary>
    public class AvtParam
    {
        public string m_name;
        public object m_value;

        public AvtParam(string name, object value)
        {
            m_name = name;
            m_value = value;
        }
    }
}
