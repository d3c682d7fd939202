using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// One mesh of a model, with its editor settings.
    /// </summary>
    public class MD_MeshExt
    {
        public string Name;
        public ModelMesh m_mesh;
        public Lattice m_lMesh;
        public BoolObj m_isShellNormal = new BoolObj(false);
    }
}
