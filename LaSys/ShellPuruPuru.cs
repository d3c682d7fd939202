/*
 * Holds a cluster's jiggle settings as editable float objects, which reset sets to fixed defaults.
 */
namespace LaSys
{
    /// <summary>
    /// Jiggle settings of a shell cluster.
    /// </summary>
    public class ShellPuruPuru
    {
        public FloatObj m_influence = new FloatObj(0);
        public FloatObj m_amplitudeH = new FloatObj(0);
        public FloatObj m_amplitudeV = new FloatObj(0);
        public FloatObj m_spring = new FloatObj(0);
        public FloatObj m_attenuation = new FloatObj(0);
        public FloatObj m_maxSpeed = new FloatObj(0);
        public FloatObj m_maxDeform = new FloatObj(0);

        /// <summary>
        /// Ignores the shell and cluster it is given and only restores the defaults.
        /// </summary>
        public void init(LaShell shell, ShellCluster cluster)
        {
            reset();
        }

        public void reset()
        {
            // The defaults are influence 100, spring 100 and max speed 10, with every other
            // setting 1. The fields hold 0 until init or reset runs.
            m_influence.Value = 100;
            m_amplitudeH.Value = 1;
            m_amplitudeV.Value = 1;
            m_spring.Value = 100;
            m_attenuation.Value = 1;
            m_maxSpeed.Value = 10;
            m_maxDeform.Value = 1;
        }
    }
}
