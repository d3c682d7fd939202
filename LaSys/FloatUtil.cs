using System;

namespace LaSys
{
    public static class FloatUtil
    {
        public static float sinf(float rad)
        {
            return (float)Math.Sin(rad);
        }

        public static float acosf(float x)
        {
            return (float)Math.Acos(x);
        }

        public static float limit(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Wraps an angle in degrees into [-180, 180).
        /// </summary>
        public static float limit_angle(float deg)
        {
            deg %= 360.0f;
            if (deg >= 180.0f) deg -= 360.0f;
            if (deg < -180.0f) deg += 360.0f;
            return deg;
        }

        /// <summary>
        /// The shortest signed turn in degrees from one angle to another.
        /// </summary>
        public static float dif_angle(float from, float to)
        {
            return limit_angle(to - from);
        }

        /// <summary>
        /// A smooth bump: 1 at 0, falling along a Hermite curve to 0 at -1 and 1, and 0 beyond.
        /// </summary>
        public static float zero_hermite(float x)
        {
            float t = Math.Min(Math.Abs(x), 1.0f);
            return 1.0f - t * t * (3.0f - 2.0f * t);
        }

        /// <summary>
        /// Moves value toward target by at most step.
        /// </summary>
        public static float to_near(float value, float target, float step)
        {
            return value < target ? Math.Min(value + step, target) : Math.Max(value - step, target);
        }
    }
}
