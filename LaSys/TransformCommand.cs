using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Undoes a change of a transform's scale, rotation and position, and recalculates its matrix
    /// after each restore.
    /// </summary>
    public class TransformCommand : ModifyObjCommand
    {
        public TransformCommand(LaTransformObj obj)
            : base(() => (obj.m_scl.Value, obj.m_rot.Value, obj.m_pos.Value), v =>
            {
                (obj.m_scl.Value, obj.m_rot.Value, obj.m_pos.Value) = ((Vector3, Vector3, Vector3))v;
                obj.calc_matrix();
            })
        {
        }
    }
}
