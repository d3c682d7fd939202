namespace LaSys
{
    /// <summary>
    /// A float held by reference, so a window and its owner edit the same value.
    /// </summary>
    public class FloatObj
    {
        public float Value;

        public FloatObj(float value = 0.0f)
        {
            Value = value;
        }
    }
}
