namespace LaSys
{
    /// <summary>
    /// An editable offset hung under a bone: its matrix is the bone's with Transform applied
    /// first, so skin bound to it can be scaled, turned and moved apart from the bone.
    /// </summary>
    public class SkeletonOffset : SkeletonNode
    {
        public LaTransformObj Transform = new LaTransformObj();

        public SkeletonOffset(string name)
            : base(name)
        {
        }

        public override void calc_global()
        {
            m_matGlobal = Transform.Matrix * parent_matrix();
        }
    }
}
