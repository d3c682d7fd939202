namespace LaSys
{
    /// <summary>
    /// An int held by reference, so a window and its owner edit the same value.
    /// </summary>
    public class IntObj
    {
        public int Value;

        public IntObj(int value)
        {
            Value = value;
        }
    }
}
