using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// A character book: saved avatars by name, read instead of files when an actor has one.
    /// </summary>
    public class CharacterData
    {
        public Dictionary<string, AvtObject> m_avtObjectDic = new Dictionary<string, AvtObject>();
    }
}
