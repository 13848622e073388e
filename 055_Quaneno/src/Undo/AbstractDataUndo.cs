/*
 * Abstract base for data undo steps; subclasses must implement both Undo and Redo.
 */
namespace Quaneno.Undo
{
    public abstract class AbstractDataUndo : IUndoable
    {
        public abstract void Undo();

        public abstract void Redo();
    }
}
