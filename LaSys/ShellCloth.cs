namespace LaSys
{
    /// <summary>
    /// Cloth on a shell cluster: its settings, and its vertices at the time it was set, which
    /// reset restores.
    /// </summary>
    public class ShellCloth
    {
        public FloatObj m_influence = new FloatObj(0);
        public FloatObj m_amplitudeH = new FloatObj(0);
        public FloatObj m_amplitudeV = new FloatObj(0);
        public FloatObj m_spring = new FloatObj(0);
        public FloatObj m_attenuation = new FloatObj(0);
        public FloatObj m_maxSpeed = new FloatObj(0);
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
