using Microsoft.Xna.Framework;

namespace LaSys
{
    public static class BoundingBoxUtil
    {
        /// <summary>
        /// Linear blend of the corners: 0 gives a, 1 gives b.
        /// </summary>
        public static BoundingBox blend(ref BoundingBox a, ref BoundingBox b, float t)
        {
            return new BoundingBox(Vector3.Lerp(a.Min, b.Min, t), Vector3.Lerp(a.Max, b.Max, t));
        }
    }
}
