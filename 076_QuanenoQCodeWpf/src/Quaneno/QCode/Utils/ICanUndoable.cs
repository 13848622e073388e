/*
 * Extends IUndoable with flags telling whether an undo or a redo is available.
 */
using Quaneno.Undo;

namespace Quaneno.QCode.Utils
{
    public interface ICanUndoable : IUndoable
    {
        bool CanUndo { get; }
        bool CanRedo { get; }
    }
}
