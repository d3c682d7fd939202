using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A colour held by reference, so a window and its owner edit the same value.
    /// </summary>
    public class ColorObj
    {
        public Color Value;
    }
}
