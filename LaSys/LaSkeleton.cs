namespace LaSys
{
    public class LaSkeleton
    {
        public enum SKELETON_INDEX
        {
        }
    }
}
