using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// The game's data of a model (a MonoGame Model's Tag): its meshes and its bone index by name.
    /// </summary>
    public class MD_ModelExt
    {
        public List<MD_MeshExt> Meshes = new List<MD_MeshExt>();
        public Dictionary<string, int> m_boneIndex = new Dictionary<string, int>();
        public int m_shapeNum;
    }
}
