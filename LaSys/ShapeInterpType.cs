/*
 * Names the shape interpolation modes with fixed values: Inear is 0 and Weight is 2.
 */
namespace LaSys
{
    public enum ShapeInterpType
    {
        Inear = 0,
        Weight = 2,
    }
}
