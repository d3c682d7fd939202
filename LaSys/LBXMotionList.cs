using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// The motions by name. A name the list lacks gets a placeholder motion, kept in List so it
    /// is found again.
    /// </summary>
    public class LBXMotionList
    {
        public List<BaseMotion> List { get; } = new List<BaseMotion>();

        public BaseMotion this[string name]
        {
            get
            {
                BaseMotion motion = List.Find(m => m.Name == name);
                if (motion == null)
                {
                    motion = new BaseMotion(name);
                    List.Add(motion);
                }
                return motion;
            }
        }
    }
}
