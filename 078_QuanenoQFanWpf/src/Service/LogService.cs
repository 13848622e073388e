using System.Collections.Generic;
using Quaneno.QFan.Wpf.Service.UndoRedo;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// Undo and redo history: Push records an edit already made; a new edit drops the edits that
    /// were undone.
    /// </summary>
    public class LogService
    {
        private readonly Stack<IUndoRedo> undo = new Stack<IUndoRedo>();
        private readonly Stack<IUndoRedo> redo = new Stack<IUndoRedo>();

        public void Push(IUndoRedo edit)
        {
            undo.Push(edit);
            redo.Clear();
        }

        public bool CanUndo => undo.Count > 0;

        public bool CanRedo => redo.Count > 0;

        public void Undo()
        {
            if (!CanUndo) return;
            var edit = undo.Pop();
            edit.Undo();
            redo.Push(edit);
        }

        public void Redo()
        {
            if (!CanRedo) return;
            var edit = redo.Pop();
            edit.Redo();
            undo.Push(edit);
        }
    }
}
