using System;
using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// Model loads queued by AttachContext.add_model_async, run one at a time by whichever loader
    /// thread calls process.
    /// </summary>
    public static class ModelLoadList
    {
        static Queue<Action> s_list = new Queue<Action>();

        public static void add(Action load)
        {
            lock (s_list) s_list.Enqueue(load);
        }

        /// <summary>
        /// Runs the next queued load; false when none was waiting.
        /// </summary>
        public static bool process()
        {
            Action load;
            lock (s_list)
            {
                if (s_list.Count == 0) return false;
                load = s_list.Dequeue();
            }
            load();
            return true;
        }
    }
}
