using Microsoft.Xna.Framework.Content;

namespace LaSys.ModelEffect
{
    /// <summary>
    /// A block appearing: it grows from nothing to full size in place.
    /// </summary>
    public class ModelEffectCreateBlock : ModelEffectNode
    {
        /// <summary>
        /// The model's art is absent, so nothing is loaded from content.
        /// </summary>
        public ModelEffectCreateBlock(ContentManager content)
        {
            m_life = 0.5f;
            m_startScale = 0.0f;
        }
    }
}
