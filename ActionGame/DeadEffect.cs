/*
 * Shows a burst at a world point as a growing, fading screen-space refraction sprite, for up to 16
 * bursts at once. A slot is free while its Time is negative. add fills the first free slot, and
 * the burst's life grows with its score. update ages each live slot and frees it once Ratio passes
 * 1. render projects each live position to the screen and draws the sprite with its size and alpha
 * taken from Ratio.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class DeadEffect
    {
        private const int MAX_DISP = 16;
        private const float DISP_TIME = 0.3f;

        private Sprite m_spRefractionEffect;

        private Node[] m_nodes = new Node[MAX_DISP];

        public struct Node
        {
            public Vector3 Position;
            public float Time;
            public int Score;
            public float ColorPower;

            public float Ratio
            {
                // Life in seconds is Score * 0.1 * DISP_TIME: score 10 lasts 0.3 s and score 20
                // lasts 0.6 s. add rejects scores of zero or less, which keeps the divisor
                // positive.
                get { return Time / (Score * 0.1f * DISP_TIME); }
            }

            public void start(Vector3 pos , int s, float colorPower)
            {
                Time = 0;
                Position = pos;
                Score = s;
                ColorPower = colorPower;
            }
        }

        public DeadEffect()
        {
            for (int i = 0; i < m_nodes.Length; ++i )
            {
                m_nodes[i].Time = -1.0f;
            }

            m_spRefractionEffect = new Sprite("RefractionCircle");
        }
        public void add(int score , Vector3 pos , float colorPower)
        {
            if ( score<=0 )
            {
                return;
            }

            int max = m_nodes.Length;

            // The first free slot is taken; when all 16 are busy the new burst is dropped.
            for ( int i=0 ; i<max ; ++i )
            {
                if ( m_nodes[i].Time<0.0f )
                {
                    m_nodes[i].start(pos , score , colorPower);
                    break;
                }
            }
        }

        public void clear()
        {
            for (int i = 0; i < m_nodes.Length; ++i)
            {
                m_nodes[i].Time = -1.0f;
            }
        }

        public void update(float elapsed)
        {
            int max = m_nodes.Length;

            for (int i = 0; i < max; ++i)
            {
                if (m_nodes[i].Time >= 0.0f)
                {
                    m_nodes[i].Time += elapsed;
                    if (m_nodes[i].Ratio > 1.0f)
                    {
                        m_nodes[i].Time = -1.0f;
                    }
                }
            }
        }

        public void render(Camera cam, SpriteBatch sb, RenderRegion rr)
        {
            int max = m_nodes.Length;

            float w = rr.s_regionMap.Width;
            float h = rr.s_regionMap.Height;

            for (int i = 0; i < max; ++i)
            {
                // The strict test leaves a burst added at Time 0 undrawn until update has moved it
                // forward.
                if ( m_nodes[i].Time>0.0f )
                {
                    Vector3 pos = m_nodes[i].Position;

                    float s = 1.0f;
                    if ( Vector3Util.conv3Dto2DvisAndScale(ref pos , cam , 1.0f , 1.0f , ref s) )
                    {
                        Vector2 posTo2D = Vector2.Zero;
                        // Converts projected coordinates from -1..1 to pixels of the region map
                        // with Y flipped, so (0, 0) lands at (w/2, h/2) and (1, 1) at the
                        // top-right corner.
                        posTo2D.X = (pos.X + 1.0f) * w * 0.5f;
                        posTo2D.Y = (-pos.Y + 1.0f) * h * 0.5f;
                       
                        float r = m_nodes[i].Ratio;

                        // Over the burst's life the alpha falls from 1 to 0 while the size grows
                        // to Score * 2.5 times the depth scale s.
                        float coloralpha = 1.0f - r  ;
                        float scale = r*m_nodes[i].Score*2.5f*s;

                        m_spRefractionEffect.pos = posTo2D;
                        // Blue runs from 0.5 to 1 as colorPower runs from 0 to 1.
                        m_spRefractionEffect.set_color( 1.0f, 1.0f, 0.5f+m_nodes[i].ColorPower*0.5f, coloralpha);
                        // Y is also multiplied by the camera aspect.
                        m_spRefractionEffect.set_scale(scale , scale*cam.Aspect);
                        m_spRefractionEffect.draw(ref sb);
                    }
                }
            }

        }


    }
}
