/*
 * Animates up to 32 coins that each move in a straight line from a start point to an end point
 * over one second. A slot whose Time is negative is free. create claims the first free slot, and
 * does nothing when every slot is busy. update ages the live slots and returns how many finished
 * in this step. render places each live coin along the path as an instance of one InstancedModel.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class ClearCoinEffect
    {
        private const int MAX_EFFECT_NUM = 32;
        private const float EFFECT_TIME = 1.0f;

        private Vector3 m_startPos = Vector3.Zero;
        private Vector3 m_endPos = Vector3.Zero;

        public struct CoinNode
        {
            public float Time;

        }
        /// <summary>
        /// A new array gives every slot Time 0, which counts as live, so clear has to run before
        /// use to mark the slots free.
        /// </summary>
        private CoinNode[] m_coinNode = new CoinNode[MAX_EFFECT_NUM];

        public ClearCoinEffect( Vector3 s , Vector3 e  )
        {
            m_startPos = s;
            m_endPos = e;
        }

        public void clear()
        {
            for ( int i=0 ; i<MAX_EFFECT_NUM ; ++i )
            {
                m_coinNode[i].Time = -1.0f;
            }
        }

        public int update(float elapsed)
        {
            int num = 0;
            for (int i = 0; i < MAX_EFFECT_NUM; ++i)
            {
                if (m_coinNode[i].Time >= 0.0f)
                {
                    m_coinNode[i].Time += elapsed;
                    // A coin that passes EFFECT_TIME is freed and counted, so the caller learns
                    // how many coins arrived in this step.
                    if (m_coinNode[i].Time > EFFECT_TIME )
                    {
                        m_coinNode[i].Time = -1.0f;
                        ++num;
                    }
                }
            }
            return num;
        }

        public void create()
        {
            for ( int i=0 ; i<MAX_EFFECT_NUM ; ++i )
            {
                if ( m_coinNode[i].Time<0.0f )
                {
                    m_coinNode[i].Time = 0.0f;
                    return;
                }
            }
        }

        public void render(Camera cam , InstancedModel model)
        {
            model.clear_inst_matrix();

            Matrix m = Matrix.Identity;

            float s = 0.5f;

            Vector3 dist = m_endPos - m_startPos;
            
            for ( int i=0 ; i<MAX_EFFECT_NUM ; ++i )
            {
                if ( m_coinNode[i].Time>=0.0f )
                {
                    m=Matrix.Identity;

                    // f runs from 0 to 1 over the coin's life; at Time 0.5 the coin sits halfway
                    // between the two points.
                    float f = m_coinNode[i].Time / EFFECT_TIME;

                    // Every coin gets the same scale, 0.25 on X and 0.5 on Y and Z.
                    MatrixUtil.set_scale( ref m , s * 0.5f , s , s );
                    m.Translation = (m_startPos + dist * f);

                    // The instance list was cleared at the start, so only this frame's live coins
                    // are drawn.
                    model.inst_matrix += m;
                }
            }

            model.DrawInstances(cam);
        }

    }
}
