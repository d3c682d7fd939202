namespace LaSys.Device
{
    public class GamePadControl
    {
    }
}
