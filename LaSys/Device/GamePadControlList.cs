namespace LaSys.Device
{
    public class GamePadControlList
    {
    }
}
