namespace LaSys
{
    /// <summary>
    /// A lattice that bends a model's meshes. The meshes' vertices belong to the drawing stand-in,
    /// so deforming them on the CPU is left out and m_useCpu stays off.
    /// </summary>
    public class Lattice
    {
        public static bool m_useCpu = false;

        public void deform(MD_ModelExt model)
        {
        }
    }
}
