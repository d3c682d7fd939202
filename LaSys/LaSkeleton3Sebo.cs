namespace LaSys
{
    /// <summary>
    /// The brush skeleton with a spine of three bones, onto which a model's own bones are read.
    /// </summary>
    public class LaSkeleton3Sebo : LaSkeletonBrush
    {
        public LaSkeleton3Sebo()
            : base(3, 5, 5, 5, 5)
        {
        }

        public static LaSkeleton3Sebo create_skeleton()
        {
            LaSkeleton3Sebo skel = new LaSkeleton3Sebo();
            skel.init_skeleton();
            return skel;
        }

        /// <summary>
        /// Adds a node with no bone of its own; the caller sets its parent and local matrix.
        /// </summary>
        public SkeletonNode add_null(string name)
        {
            SkeletonNode node = new SkeletonNode(name);
            m_skeletonNode.Add(node);
            return node;
        }
    }
}
