namespace LaSys
{
    public class Camera
    {
    }
}
