using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A Vector3 held by reference, so a window and its owner edit the same value.
    /// </summary>
    public class Vector3Obj
    {
        public Vector3 Value;

        public Vector3Obj(Vector3 value)
        {
            Value = value;
        }

        public float X { get { return Value.X; } set { Value.X = value; } }
        public float Y { get { return Value.Y; } set { Value.Y = value; } }
        public float Z { get { return Value.Z; } set { Value.Z = value; } }
    }
}
