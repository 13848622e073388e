/*
 * Groups several undo commands so they act as one entry; Redo replays them in the order they were
 * added, and Undo reverts them in reverse order.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.UndoRedo {
    class UndoRedoCombineCommand : IUndoRedoCommand {
        private IList<IUndoRedoCommand> Collection { get; } = new List<IUndoRedoCommand>();

        public void AddCommand(IUndoRedoCommand com) {
            Collection.Add(com);
        }

        public void Redo() {
            foreach (var item in Collection) {
                item?.Redo();
            }
        }

        public void Undo() {
            // Goes backwards so later changes are reverted before earlier changes they may rely
            // on.
            for (var i = Collection.Count - 1; i >= 0; i--) {
                Collection[i]?.Undo();
            }
        }
    }
}
