using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// A named group of a shell's vertices, optionally jiggling (m_puru) or cloth (m_cloth).
    /// </summary>
    public class ShellCluster
    {
        public string Name;
        public List<int> m_index = new List<int>();
        public ShellPuruPuru m_puru;
        public ShellCloth m_cloth;

        public ShellCluster(string name, IEnumerable<int> index)
        {
            Name = name;
            m_index.AddRange(index);
        }
    }
}
