using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Undoes a move of a control mesh's vertices.
    /// </summary>
    public class MoveVertexCommand : ModifyObjCommand
    {
        public MoveVertexCommand(ControlMesh mesh)
            : base(() => mesh.m_vertex.Clone(), v => ((Vector3[])v).CopyTo(mesh.m_vertex, 0))
        {
        }
    }
}
