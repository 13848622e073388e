using System.Collections.Generic;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    /// <summary>
    /// Runs several steps as one. The list is ordered newest first, as CombineLast builds it.
    /// </summary>
    internal sealed class UndoQueue : IUndoable
    {
        /// <summary>The undo list.</summary>
        private readonly List<IUndoable> undolist = new List<IUndoable>();

        /// <summary>Initializes a new instance of the <see cref="UndoQueue" /> class.</summary>
        /// <param name="undolist">The undo list.</param>
        public UndoQueue(IUndoable[] undolist)
        {
            this.undolist.AddRange(undolist);
        }

        /// <summary>Undos this instance.</summary>
        public void Undo()
        {
            // Undo runs newest to oldest and Redo runs the reverse, so each step sees the state it
            // was recorded against.
            foreach (var item in undolist)
            {
                item.Undo();
            }
        }

        /// <summary>Redos this instance.</summary>
        public void Redo()
        {
            for (var i = undolist.Count - 1; i >= 0; i--)
            {
                undolist[i].Redo();
            }
        }

        public string Title { get; set; }
    }
}
