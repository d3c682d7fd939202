namespace LaSys
{
    /// <summary>
    /// A bool held by reference, so a window and its owner edit the same value.
    /// </summary>
    public class BoolObj
    {
        public bool Value;

        public BoolObj(bool value)
        {
            Value = value;
        }
    }
}
