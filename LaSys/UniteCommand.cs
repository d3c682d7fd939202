using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// Several commands undone and redone as one.
    /// </summary>
    public class UniteCommand : Command
    {
        private List<Command> m_commands = new List<Command>();

        public void add(Command com)
        {
            m_commands.Add(com);
        }

        public override void update()
        {
            m_commands.ForEach(c => c.update());
        }

        /// <summary>
        /// Undoes in reverse order, so commands on the same object restore its first state.
        /// </summary>
        public override void undo()
        {
            for (int i = m_commands.Count - 1; i >= 0; i--)
            {
                m_commands[i].undo();
            }
        }

        public override void redo()
        {
            m_commands.ForEach(c => c.redo());
        }
    }
}
