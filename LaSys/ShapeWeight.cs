using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Blend weights of a model's or shell's shapes. With the Linear interpolation type,
    /// m_linearWeight picks a point between shape floor(w) and the next one.
    /// </summary>
    public class ShapeWeight
    {
        public IntObj m_interpType = new IntObj((int)EShapeInterp.Linear);
        public FloatObj m_linearWeight = new FloatObj(0);
        public List<FloatObj> m_weight = new List<FloatObj>();

        /// <summary>
        /// For Linear, writes the weights that m_linearWeight stands for: 1.25 gives shape 1
        /// weight 0.75 and shape 2 weight 0.25, every other shape 0.
        /// </summary>
        public void apply_linear()
        {
            if (m_interpType.Value != (int)EShapeInterp.Linear || m_weight.Count == 0) return;
            float w = MathHelper.Clamp(m_linearWeight.Value, 0, m_weight.Count - 1);
            int i = (int)w;
            for (int j = 0; j < m_weight.Count; j++) m_weight[j].Value = 0;
            m_weight[i].Value = 1 - (w - i);
            if (i + 1 < m_weight.Count) m_weight[i + 1].Value = w - i;
        }
    }
}
