/*
 * Measures frames per second over sample windows of length SampleSpan, one second by default.
 * Initialize must be called before Update, since it creates the stopwatch. Nothing in this class
 * increments the frame count; it comes in through the SampleFrames setter. Update only closes a
 * window: once the elapsed time exceeds SampleSpan, it divides the count by the elapsed seconds,
 * stores Fps, and restarts timing from zero.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ActionGame
{
    public class FpsCounter
    {
        private Stopwatch stopwatch;
        private int sampleFrames;

        /// <summary>
        /// Holds the result of the last finished window, and stays 0 until the first window closes.
        /// </summary>
        public float Fps { get; private set; }
        public TimeSpan SampleSpan { get; set; }

        public int SampleFrames
        {
            get { return sampleFrames; }
            set { sampleFrames = value; }
        }

        public FpsCounter()
        {
            SampleSpan = TimeSpan.FromSeconds(1);
        }

        public void Initialize()
        {
            this.Fps = 0;
            this.sampleFrames = 0;
            this.stopwatch = Stopwatch.StartNew();
        }

        public void Update(GameTime gameTime)
        {
            if (this.stopwatch.Elapsed > SampleSpan)
            {
                // Example: 61 frames over 1.02 s gives about 59.8 fps.
                this.Fps = this.sampleFrames / (float)this.stopwatch.Elapsed.TotalSeconds;
                // Reset then Start restarts the stopwatch from zero for the next window.
                this.stopwatch.Reset();
                this.stopwatch.Start();
                this.sampleFrames = 0;
            }
        }
    }
}
