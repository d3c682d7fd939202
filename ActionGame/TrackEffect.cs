/*
 * Draws up to 64 camera-facing ribbon trails behind moving points. Each Node advances its point on
 * every update and records the position and direction in a ring of 30 samples. It then rebuilds a
 * two-vertices-per-sample triangle strip from the newest sample to the oldest. A node is free
 * while its Time is negative and expires after DISP_TIME. render sets blend and cull state,
 * applies the VertexColor shader with the camera's view-projection, and draws the strip of every
 * live node.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class TrackEffect
    {
        private const int MAX_DISP = 64; 

        /// <summary>
        /// Position at offset 0 (12 bytes for a Vector3) followed by a Vector4 colour at offset 12,
        /// matching the field order of ColorVertex.
        /// </summary>
        public readonly static VertexElement[] s_colorVertexElements = new VertexElement[]{
	        new VertexElement( 0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
	        new VertexElement( 12, VertexElementFormat.Vector4, VertexElementUsage.Color, 0)
        };

        public struct ColorVertex
        {
            public Vector3 Position;
            public Vector4 Color;
        }

        private Effect m_effVC;
        private VertexDeclaration m_colorVD;

        private Node[] m_nodes = new Node[MAX_DISP];

        private const int TRACK_MAX_SIZE  = 30;

        public const float DISP_TIME = 1.0f;

        public class Node
        {
            /// <summary>
            /// Ring buffers indexed by UseCursor % TRACK_MAX_SIZE, holding past positions and unit
            /// directions.
            /// </summary>
            private Vector3[] Path = new Vector3[TRACK_MAX_SIZE];
            private Vector3[] Dir = new Vector3[TRACK_MAX_SIZE];

            public Vector3 Position;
            public Vector3 Velocity;
            public Vector3 DestVelocity;
            /// <summary>
            /// Vertex 2i is the left edge and vertex 2i + 1 the right edge of sample i, where i
            /// counts back from the newest.
            /// </summary>
            public ColorVertex[] ColorVertex = new ColorVertex[TRACK_MAX_SIZE * 2];

            public float Time;
            public int Score;
            public float ColorPower;
            public int UseCursor;

            public float Ratio
            {
                get { return Time / DISP_TIME; }
            }

            public void start(Vector3 pos , Vector3 vel ,Vector3 destVel, int s , float colorPower)
            {
                Position = pos;
                Velocity = vel;
                DestVelocity = destVel;
                Time = 0.0f;
                Score = s;
                UseCursor = 0;
                ColorPower = colorPower;
            }

            public void stop()
            {
                Time = -1.0f;
            }

            public void update(float elapsed , Camera cam)
            {
                Time += elapsed;

                if ( Time> DISP_TIME)
                {
                    Time = -1.0f;
                    return;
                }

                float r = Ratio;
                float coloralpha = 1.0f-r;

                int trackmax = TRACK_MAX_SIZE;

                Vector3 dirtocamera = cam.Interest - cam.Position;
                dirtocamera.Normalize();
                Vector3 camUp = cam.Up;
                Vector3 camRight = cam.Right;

                // The current position and direction are stored before the point moves, so the
                // newest sample is where the point was at the start of this step.
                int curorsor = UseCursor % trackmax;
                //  進行位置
                Path[curorsor] = Position;
                //  進行方向
                Vector3 veldir = Velocity;
                veldir.Normalize();
                Dir[curorsor] = veldir;

                Position += Velocity*elapsed;
                // Each update moves the velocity 10% of the way to DestVelocity, which bends the
                // trail toward that direction over a few updates.
                Velocity = Vector3.Lerp(Velocity , DestVelocity, 0.1f);

                // Only as many points as have been written so far, this one included, capped at
                // the buffer size.
                int max = Math.Min( UseCursor + 1 , trackmax );

                for ( int i=0 ; i<max ; ++i )
                {

                    // Walks back from the newest slot: with UseCursor 32, i 0 reads slot 2 and i 3
                    // reads slot 29.
                    int c = ( UseCursor - i + trackmax)%trackmax;

                    Vector3 p = Path[c];
                    Vector3 side = Vector3.Cross(Dir[c] , dirtocamera);
                    side.Normalize();
                    // Alpha drops with age both over the node's life and along the trail, reaching
                    // about 1/30 of the head value at the oldest sample.
                    float a = coloralpha* (1.0f - (float)i / trackmax);
                    Vector4 col = Vector4.One;
                    // Red and green move from 0.5 according to how far the direction points along
                    // the camera's right and up; blue comes from ColorPower.
                    col.X = (0.5f + Vector3.Dot(camRight , Dir[c])*0.5f*a);
                    col.Y = (0.5f + Vector3.Dot(camUp, Dir[c]) * 0.5f * a);
                    col.Z = (0.5f + ColorPower*0.5f );
                    col.W = (a );
                    
                    ColorVertex[i * 2].Color = col;
                    // The side vector is perpendicular to both the direction and the view ray, so
                    // the 0.3-wide ribbon faces the camera.
                    ColorVertex[i * 2].Position = p + side * 0.15f;
                    ColorVertex[i * 2 + 1].Color = col;
                    ColorVertex[i * 2 + 1].Position = p - side * 0.15f;

                }

                UseCursor++;
            }


        }

        public TrackEffect()
        {
            for (int i = 0; i < m_nodes.Length; ++i)
            {
                m_nodes[i] = new Node();
                m_nodes[i].Time = -1.0f;
            }
            m_colorVD = new VertexDeclaration(TrackEffect.s_colorVertexElements);
            m_effVC = LaGraphic.ContentManager.Load<Effect>("Shader/VertexColor");
        }
        /// <summary>
        /// Returns the pooled node so the caller can adjust it, or null for a score of zero or less
        /// or a full pool. The same node is reused once it expires.
        /// </summary>
        public Node add(int score , Vector3 pos , Vector3 vel , Vector3 velDst , float colorPower)
        {
            if (score <= 0)
            {
                return null;
            }

            int max = m_nodes.Length;

            for ( int i=0 ; i<max ; ++i )
            {
                if (m_nodes[i].Time < 0.0f)
                {
                    m_nodes[i].start(pos, vel , velDst, score, colorPower);
                    return m_nodes[i];
                }
            }
            return null;
        }

        public void clear()
        {
            for (int i = 0; i < m_nodes.Length; ++i)
            {
                m_nodes[i].stop();
            }
        }

        public void update(float elapsed , Camera cam)
        {
            int max = m_nodes.Length;

            for (int i = 0; i < max; ++i)
            {
                if (m_nodes[i].Time >= 0.0f)
                {
                    m_nodes[i].update(elapsed , cam);
                }
            }
        }

        public void render(Camera cam, SpriteBatch sb, RenderRegion rr)
        {
            int max = m_nodes.Length;

            GraphicsDevice dev = LaGraphic.graphics_device;


            // Non-premultiplied blending uses the per-vertex alpha. Culling is off so that both
            // faces of the strip draw.
            dev.BlendState = BlendState.NonPremultiplied;
            dev.RasterizerState = RasterizerState.CullNone;

           
            Effect e = m_effVC;
            e.Parameters["ViewProj"].SetValue(cam.View * cam.Projection);
            for ( int i=0 ; i<e.CurrentTechnique.Passes.Count ; ++i )
            {
                EffectPass pass = e.CurrentTechnique.Passes[i];
                pass.Apply();
                for (int j = 0; j < max; ++j)
                {
                    // A node added at Time 0 is skipped until its first update has filled
                    // vertices.
                    if (m_nodes[j].Time > 0.0f)
                    {
                        // A strip of 2k vertices gives 2k - 2 triangles: after 5 updates there are
                        // 8 triangles. The count is capped at 58 once all 30 samples are filled.
                        int up = Math.Min( (m_nodes[j].UseCursor-1)*2 , TRACK_MAX_SIZE*2 - 2 ); 
                        // Fewer than two updates give no triangle to draw.
                        if ( up>0 )
                        {
                            dev.DrawUserPrimitives<ColorVertex>(PrimitiveType.TriangleStrip, m_nodes[j].ColorVertex, 0, up, m_colorVD);
                        }
                    }
                }

            }

            // Puts back counter-clockwise culling after the two-sided trail draw.
            dev.RasterizerState = RasterizerState.CullCounterClockwise;
      

        }

    }
}
