using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    public static class Vector2Util
    {
        /// <summary>
        /// Direction of the vector in degrees, counter-clockwise from +X.
        /// </summary>
        public static float calc_angle(Vector2 v)
        {
            return (float)Math.Atan2(v.Y, v.X) * Calc.rad2degValue;
        }
    }
}
