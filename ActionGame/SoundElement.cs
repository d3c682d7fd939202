using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace ActionGame
{
    /// <summary>
    /// 再生する音
    /// </summary>
    public class SoundElement
    {
        /// <summary>
        /// 音の名前
        /// </summary>
        public String Name
        {
            get
            {
                // Reads through cue, so cue must be assigned before Name is used, or this throws
                // NullReferenceException.
                return cue.Name;
            }

        }
        /// <summary>
        /// QueueProxyオブジェクト
        /// </summary>
        public Cue cue;
        /// <summary>
        /// リスナから見た位置
        /// </summary>
        public AudioEmitter emitter;


    }
}
