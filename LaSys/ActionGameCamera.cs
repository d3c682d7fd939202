namespace LaSys
{
    public class ActionGameCamera
    {
    }
}
