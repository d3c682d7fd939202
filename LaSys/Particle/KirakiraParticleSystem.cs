using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys.Particle
{
    /// <summary>
    /// Sparkles, added brightly; the particle editor tunes the rest of its settings.
    /// </summary>
    public class KirakiraParticleSystem : ParticleSystem
    {
        public KirakiraParticleSystem(ContentManager content) : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "kirakira";
            settings.DestinationBlend = Blend.One;
        }
    }
}
