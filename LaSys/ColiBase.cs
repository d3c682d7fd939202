namespace LaSys
{
    /// <summary>
    /// One collision shape of an actor. ActorCollision.m_coli holds them; groups index them.
    /// </summary>
    public abstract class ColiBase
    {
    }
}
