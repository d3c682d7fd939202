using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaSys.ModelEffect
{
    /// <summary>
    /// The cloud a brick is made in: small pieces drift up and shrink away.
    /// </summary>
    public class ModelEffectCreateRenga : ModelEffectNode
    {
        /// <summary>
        /// The model's art is absent, so nothing is loaded from content.
        /// </summary>
        public ModelEffectCreateRenga(ContentManager content)
        {
            m_pieceNum = 6;
            m_speed = 3.0f;
            m_life = 0.5f;
            m_startScale = 0.6f;
            m_endScale = 0.0f;
            m_spin = 3.0f;
        }
    }
}
