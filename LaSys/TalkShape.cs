using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// The registered lines of dialogue by name. The line data (mouth shapes over time) is art and
    /// absent, so none is registered.
    /// </summary>
    public static class TalkShape
    {
        public class RegistData
        {
            public float m_length;
        }

        public static Dictionary<string, RegistData> TalkDictionary = new Dictionary<string, RegistData>();
    }
}
