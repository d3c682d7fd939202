/*
 * Floating score pop-ups. add stores a score and world position in the first free slot of a fixed
 * 64-entry pool, and update ages each entry and frees it after 2 seconds. render projects the live
 * entries to screen pixels and draws them digit by digit with the BNum0 to BNum9 sprites, each
 * digit bouncing and fading on its own timing. A slot is free when its Time is negative.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LaSys;
using LaSys.Device;
using static LaSys.WindowSys;

namespace ActionGame
{
    /// <summary>
    /// スコア表示
    /// </summary>
    public class ScoreDisplay
    {
        const int MAX_DISP = 64;
        const float DISP_TIME = 2.0f;

        public struct Node
        {
            public Vector3 Position;
            public float Time;
            public int Score;
        }
        /// <summary>
        /// Time -1 marks a free slot; the constructor and clear set every slot to that.
        /// </summary>
        Node[] m_nodes = new Node[MAX_DISP];

        /// <summary>
        /// Per-digit time offsets, indexed from the ones digit, so neighbouring digits bounce out
        /// of step.
        /// </summary>
        float[] bara = new float[] { 0, 0.05f, 0.1f, 0.025f, 0.15f, 0.05f, 0.15f, 0.05f, 0.15f };
        float[] baraUp = new float[] { 50, 60, 70, 80, 90, 100, 110, 120, 130 };

        public Sprite[] m_sp;
        public ScoreDisplay()
        {
            for (int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i].Time = -1;
            }
            m_sp = new Sprite[10];
            for (int i = 0; i < 10; i++)
            {
                m_sp[i] = new Sprite("BNum" + i);
            }
        }
        public void clear()
        {
            for (int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i].Time = -1;
            }
        }
        public void add(int score, Vector3 pos)
        {
            // Scores of 50 or less are not shown, and when all 64 slots are busy a new score is
            // dropped.
            if (score > 50)
            {
                int num = m_nodes.Length;
                for (int i = 0; i < num; i++)
                {
                    if (m_nodes[i].Time < 0)
                    {
                        m_nodes[i].Time = 0;
                        m_nodes[i].Position = pos;
                        m_nodes[i].Score = score;
                        break;
                    }
                }
            }
        }
        public void update(float elapsed)
        {
            int num = m_nodes.Length;
            for (int i = 0; i < num; i++)
            {
                if (m_nodes[i].Time >= 0)
                {
                    m_nodes[i].Time += elapsed;
                    // 表示時間を過ぎたら削除
                    if (m_nodes[i].Time > DISP_TIME)
                    {
                        m_nodes[i].Time = -1;
                    }
                }
            }
        }
        public void draw_number(Vector2 pos, int value, float time, SpriteBatch sb)
        {
            int loopVal = value;
            int d = 0;
            do
            {
                loopVal /= 10;
                d++;
            }
            while (loopVal > 0);
            // Each digit is 24 pixels wide. For 350 the first loop gives d = 3 and w = 72, so the
            // start moves right by 24, and drawing right to left from the ones digit centres the
            // number on pos.
            float w = 24 * d;
            float h = 32;
            pos.X += (w - 24) * 0.5f;
            pos.Y -= h * 0.5f;

            loopVal = value;
            d = 0;
            // ここから描画
            Vector4 color = Vector4.One;
            color.Y = 0.5f;
            color.Z = 0.7f;
            do
            {
                // Alpha rises to 1 as a goes from 0 to 0.5, then falls to 0 as a goes from 1 to 2.
                // With offset 0.1 at time 0.3, a = 0.4 and alpha is 0.8.
                float a = time + bara[d];
                color.W = Math.Min(1, a * 2);
                if (a > 1)
                {
                    color.W = Math.Max(0, 1.0f - (a - 1));
                }

                // Vertical bounce: the absolute sinf of 8a, scaled by 60 and by the remaining 1 -
                // a, dies out once a reaches 1. Negative Y lifts the digit up the screen.
                Vector2 posVol = -Vector2.UnitY * Math.Abs(FloatUtil.sinf(a * 8)) * (Math.Max(0, 1 - a) * 60);
                int num = loopVal % 10;
                m_sp[num].pos = pos + posVol;
                m_sp[num].color = color;
                m_sp[num].draw(ref sb);
      
                loopVal /= 10;
                d++;
                pos.X -= 24;
            }
            while (loopVal > 0);

        }
        public void render(Camera cam, SpriteBatch sb)
        {
            int num = m_nodes.Length;
            float width = LaGraphic.graphics_device_manager.PreferredBackBufferWidth;
            float height = LaGraphic.graphics_device_manager.PreferredBackBufferHeight;
            for (int i = 0; i < num; i++)
            {
                // Using Time > 0 rather than >= 0 skips a score added this frame until update
                // advances it.
                if (m_nodes[i].Time > 0)
                {
                    Vector3 pos = m_nodes[i].Position;
                    if (Vector3Util.conv3Dto2Dvis(ref pos, cam))
                    {
                        Vector2 pos2 = Vector2.Zero;
                        // The projected X and Y are treated as -1..1 and mapped to back-buffer
                        // pixels, with Y flipped so +1 is the top edge.
                        pos2.X = (pos.X + 1) * width * 0.5f;
                        pos2.Y = ((-pos.Y) + 1) * height * 0.5f;
                        draw_number(pos2, m_nodes[i].Score, m_nodes[i].Time, sb);
                    }
                }
            }
        }

    }
}
