namespace LaSys
{
    /// <summary>
    /// Cloth on a shell cluster: its vertices at the time it was set, which reset restores.
    /// </summary>
    public class ShellCloth
    {
        LaShell m_shell;
        ShellCluster m_cluster;
        Microsoft.Xna.Framework.Vector3[] m_rest;

        public void init(LaShell shell, ShellCluster cluster)
        {
            m_shell = shell;
            m_cluster = cluster;
            m_rest = m_cluster.m_index.ConvertAll(i => m_shell.m_vertex[i]).ToArray();
        }

        public void reset()
        {
            for (int i = 0; i < m_rest.Length; i++)
            {
                m_shell.m_vertex[m_cluster.m_index[i]] = m_rest[i];
            }
        }
    }
}
