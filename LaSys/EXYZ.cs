/*
 * Names the three axes; EX and EY share the values of X and Y.
 */
namespace LaSys
{
    public enum EXYZ
    {
        X,
        Y,
        Z,
        EX = X,
        EY = Y,
    }
}
