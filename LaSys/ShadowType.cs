/*
 * Names the shadow kinds, of which None is the only value.
 */
namespace LaSys
{
    public enum ShadowType
    {
        None,
    }
}
