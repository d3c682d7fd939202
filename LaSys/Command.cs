namespace LaSys
{
    /// <summary>
    /// One undoable edit. It records its state before the edit when made, update records the
    /// state reached, undo and redo put back one or the other.
    /// </summary>
    public abstract class Command
    {
        public abstract void update();
        public abstract void undo();
        public abstract void redo();
    }
}
