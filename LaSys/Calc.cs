/*
 * Holds the float factors for converting degrees to radians and back.
 */
namespace LaSys
{
    public static class Calc
    {
        public const float deg2radValue = (float)(System.Math.PI / 180.0);
        public const float rad2degValue = (float)(180.0 / System.Math.PI);
    }
}
