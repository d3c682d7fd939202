using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaSys.ModelEffect
{
    /// <summary>
    /// A block broken: eight pieces burst out, spinning, and fall.
    /// </summary>
    public class ModelEffectBreakBlock : ModelEffectNode
    {
        /// <summary>
        /// The model's art is absent, so nothing is loaded from content.
        /// </summary>
        public ModelEffectBreakBlock(ContentManager content)
        {
            m_pieceNum = 8;
            m_speed = 20.0f;
            m_gravity = new Vector3(0, -60.0f, 0);
            m_life = 1.0f;
            m_startScale = 0.5f;
            m_endScale = 0.5f;
            m_spin = 10.0f;
        }
    }
}
