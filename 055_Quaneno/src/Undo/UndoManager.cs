using System.Collections.Generic;

namespace Quaneno.Undo
{
    /// <summary>
    /// Keeps the done actions for undo and the undone ones for redo. Push records an action that
    /// has already been carried out and forgets the redo list; at most capacity actions are kept,
    /// the oldest going first.
    /// </summary>
    public class UndoManager
    {
        private readonly int capacity;
        private readonly LinkedList<IUndoable> undoList = new LinkedList<IUndoable>();
        private readonly Stack<IUndoable> redoStack = new Stack<IUndoable>();

        public UndoManager(int capacity)
        {
            this.capacity = capacity > 0 ? capacity : 1;
        }

        /// <summary>
        /// Whether undo and redo are offered; the commands that undo and redo check it.
        /// </summary>
        public bool Enable { get; set; } = true;

        public bool CanUndo => undoList.Count > 0;

        public bool CanRedo => redoStack.Count > 0;

        public void Push(IUndoable action)
        {
            if (action == null)
            {
                return;
            }
            undoList.AddLast(action);
            while (undoList.Count > capacity)
            {
                undoList.RemoveFirst();
            }
            redoStack.Clear();
        }

        /// <summary>
        /// Joins the last count recorded actions into one, so that one Undo or Redo takes them
        /// all back or does them all again.
        /// </summary>
        public void CombineLast(int count)
        {
            if (count < 2 || undoList.Count < 2)
            {
                return;
            }
            var actions = new List<IUndoable>();
            while (actions.Count < count && undoList.Count > 0)
            {
                actions.Insert(0, undoList.Last.Value);
                undoList.RemoveLast();
            }
            undoList.AddLast(new CombinedUndo(actions));
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            IUndoable action = undoList.Last.Value;
            undoList.RemoveLast();
            action.Undo();
            redoStack.Push(action);
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            IUndoable action = redoStack.Pop();
            action.Redo();
            undoList.AddLast(action);
        }

        public void Clear()
        {
            undoList.Clear();
            redoStack.Clear();
        }

        /// <summary>
        /// Actions taken back in reverse order and done again in their order.
        /// </summary>
        private class CombinedUndo : IUndoable
        {
            private readonly List<IUndoable> actions;

            public CombinedUndo(List<IUndoable> actions)
            {
                this.actions = actions;
            }

            public void Undo()
            {
                for (int i = actions.Count - 1; i >= 0; i--)
                {
                    actions[i].Undo();
                }
            }

            public void Redo()
            {
                foreach (IUndoable action in actions)
                {
                    action.Redo();
                }
            }
        }
    }
}
