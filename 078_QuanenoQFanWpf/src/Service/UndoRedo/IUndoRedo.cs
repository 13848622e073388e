/*
 * Two-method contract for reversing an action and then applying it again.
 */
using Quaneno.QFan.Wpf.Core;

namespace Quaneno.QFan.Wpf.Service.UndoRedo {
    public interface IUndoRedo {
        void Undo();
        void Redo();
    }
}
