/*
 * Tests a point against a rectangle passed by reference, using Rectangle.Contains.
 */
using Microsoft.Xna.Framework;

namespace LaSys
{
    public static class RectangleUtil
    {
        public static bool is_include(int x, int y, ref Rectangle rect)
        {
            return rect.Contains(x, y);
        }
    }
}
