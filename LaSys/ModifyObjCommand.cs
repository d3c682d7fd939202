/*
 * Records one value object's change for undo and redo. The value at construction is both before
 * and after until update reads the current value as after, so construct the command before the
 * edit and call update once the edit is done.
 */
using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// Undoes a change of one object's value, read and written through get and set.
    /// </summary>
    public class ModifyObjCommand : Command
    {
        private Func<object> m_get;
        private Action<object> m_set;
        private object m_before;
        private object m_after;

        protected ModifyObjCommand(Func<object> get, Action<object> set)
        {
            m_get = get;
            m_set = set;
            m_before = m_after = get();
        }

        /// <summary>
        /// The lambdas keep obj, and the setter casts the value back to float.
        /// </summary>
        public ModifyObjCommand(FloatObj obj)
            : this(() => obj.Value, v => obj.Value = (float)v)
        {
        }

        public ModifyObjCommand(Vector3Obj obj)
            : this(() => obj.Value, v => obj.Value = (Vector3)v)
        {
        }

        public override void update()
        {
            m_after = m_get();
        }

        public override void undo()
        {
            m_set(m_before);
        }

        public override void redo()
        {
            m_set(m_after);
        }
    }
}
