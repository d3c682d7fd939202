namespace LaSys
{
    public class ActorCollision
    {
    }
}
