namespace LaSys
{
    public class Sprite
    {
    }
}
