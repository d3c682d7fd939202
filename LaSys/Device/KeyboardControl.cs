namespace LaSys.Device
{
    public class KeyboardControl
    {
    }
}
