namespace LaSys.Particle
{
    public class ParticleSystem
    {
    }
}
