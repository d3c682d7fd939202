namespace LaSys
{
    public class PlayerOfsCamera
    {
    }
}
