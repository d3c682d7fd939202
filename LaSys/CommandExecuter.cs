using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// Runs one command at a time (start, update while dragging, end) and keeps the undo and redo
    /// stacks.
    /// </summary>
    public static class CommandExecuter
    {
        private static Stack<Command> s_undo = new Stack<Command>();
        private static Stack<Command> s_redo = new Stack<Command>();

        public static Command ActiveCommand { get; private set; }

        public static void start(Command com)
        {
            ActiveCommand = com;
        }

        public static void update()
        {
            ActiveCommand?.update();
        }

        /// <summary>
        /// Finishes the active command, if any, and makes it the one to undo. A new command drops
        /// the redo history.
        /// </summary>
        public static void end()
        {
            if (ActiveCommand == null)
            {
                return;
            }
            ActiveCommand.update();
            s_undo.Push(ActiveCommand);
            s_redo.Clear();
            ActiveCommand = null;
        }

        public static void undo()
        {
            if (s_undo.Count > 0)
            {
                Command com = s_undo.Pop();
                com.undo();
                s_redo.Push(com);
            }
        }

        public static void redo()
        {
            if (s_redo.Count > 0)
            {
                Command com = s_redo.Pop();
                com.redo();
                s_undo.Push(com);
            }
        }
    }
}
