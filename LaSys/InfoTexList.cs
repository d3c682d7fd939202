using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// The texture infos by texture name. The packed textures they describe are art, absent
    /// here, so none is registered and every name stands for its own texture.
    /// </summary>
    public class InfoTexList
    {
        static InfoTexList s_instance = new InfoTexList();
        public static InfoTexList Instance
        {
            get { return s_instance; }
        }

        Dictionary<string, InfoTex> m_info = new Dictionary<string, InfoTex>();

        public InfoTex getInfo(ref string name)
        {
            InfoTex info;
            m_info.TryGetValue(name ?? "", out info);
            return info;
        }
    }
}
