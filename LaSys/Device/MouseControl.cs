namespace LaSys.Device
{
    public class MouseControl
    {
    }
}
