/*
 * Lists the shape interpolation modes; the values skip 1.
 */
namespace LaSys
{
    public enum EShapeInterp
    {
        Linear = 0,
        Weight = 2,
    }
}
