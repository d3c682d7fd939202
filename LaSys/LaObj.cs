namespace LaSys
{
    /// <summary>
    /// A named engine object.
    /// </summary>
    public class LaObj
    {
        protected string m_name;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }
}
