namespace Quaneno.Undo
{
    /// <summary>
    /// Defines an undoable action.
    /// </summary>
    public interface IUndoable
    {
        /// <summary>
        /// Reverts a prior action.
        /// </summary>
        void Undo();

        /// <summary>
        /// Redoes an undone action.
        /// </summary>
        void Redo();
    }
}
