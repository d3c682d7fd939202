namespace LaSys
{
    public class Projectile
    {
    }
}
