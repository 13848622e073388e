using System.Collections.Generic;
using System.Linq;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    /// <summary>
    /// Undo and redo stacks, plus a marker for one process step that UndoProcess can jump back to.
    /// </summary>
    internal sealed class QSoundUndoManager
    {
        private readonly Stack<IUndoable> _undoStack = new Stack<IUndoable>();
        private readonly Stack<IUndoable> _redoStack = new Stack<IUndoable>();

        /// <summary>The process index.</summary>
        private int _processIndex = -1;

        /// <summary>
        /// 获取undo和redo操作是否可用。
        /// </summary>
        /// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
        public bool Enable { get; set; } = true;

        /// <summary>
        /// Gets a value indicating whether this instance can undo.
        /// </summary>
        /// <value><c>true</c> if this instance can undo; otherwise, <c>false</c>.</value>
        public bool CanUndo => _undoStack.Count > 0;

        /// <summary>
        /// Gets a value indicating whether this instance can redo.
        /// </summary>
        /// <value><c>true</c> if this instance can redo; otherwise, <c>false</c>.</value>
        public bool CanRedo => _redoStack.Count > 0;

        /// <summary>
        /// Gets a value indicating whether this instance can undo process.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can undo process; otherwise, <c>false</c>.
        /// </value>
        public bool CanUndoProcess => _processIndex > -1 && _processIndex < _undoStack.Count;

        /// <summary>
        /// 对最近添加的指定次数的历史进行合并。
        /// </summary>
        /// <param name="count">要进行合并的最近成功操作的次数，该值可以小于最大撤销次数。</param>
        public void CombineLast(int count)
        {
            // A count larger than the history is clamped. A count of 0 still pushes an empty
            // group.
            if (count > _undoStack.Count)
            {
                count = _undoStack.Count;
            }
            var list = new List<IUndoable>();
            for (var i = 0; i < count; i++)
            {
                // Steps are popped newest first, so the group lists them newest to oldest, which
                // is the order UndoQueue undoes them in.
                list.Add(_undoStack.Pop());
            }
            _undoStack.Push(new UndoQueue(list.ToArray()));
        }

        /// <summary>
        /// 撤销操作。
        /// </summary>
        public void Undo()
        {
            if (CanUndo)
            {
                // An undone step moves onto the redo stack so Redo can reapply it.
                var undo = _undoStack.Pop();
                undo.Undo();
                _redoStack.Push(undo);
            }
        }

        /// <summary>
        /// Gets the title of the next undo step.
        /// </summary>
        public string UndoText
        {
            get
            {
                if (CanUndo)
                {
                    return (_undoStack.Peek() as AbstractUndo).Title;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Undoes the process.
        /// </summary>
        public void UndoProcess()
        {
            if (CanUndoProcess)
            {
                // Steps pushed after the process step move to the redo stack without running their
                // Undo; only the process step itself is undone. Example: with the process at index
                // 2 and 5 steps, 2 steps move, then index 2 is undone.
                while (_undoStack.Count > _processIndex + 1)
                {
                    _redoStack.Push(_undoStack.Pop());
                }
                Undo();
            }
        }

        /// <summary>
        /// 重做操作。
        /// </summary>
        public void Redo()
        {
            if (CanRedo)
            {
                var undo = _redoStack.Pop();
                undo.Redo();
                _undoStack.Push(undo);
            }
        }

        public string RedoText
        {
            get
            {
                if (CanRedo)
                {
                    return (_redoStack.Peek() as AbstractUndo).Title;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 添加IUndoable。
        /// </summary>
        /// <param name="undo">任意对象。</param>
        public void Push(IUndoable undo)
        {
            // While Enable is false, the step is dropped, not stored.
            if (Enable)
            {
                // Once the process step has left the undo stack, its marker is reset.
                if (!CanUndoProcess)
                {
                    _processIndex = -1;
                }
                _undoStack.Push(undo);
                // A new step discards the redo history.
                _redoStack.Clear();
            }
        }

        public void PushProcess(IUndoable undo)
        {
            if (Enable)
            {
                _undoStack.Push(undo);
                _redoStack.Clear();
                // The marker is the new step's index counted from the bottom of the stack, e.g. 0
                // for the first step.
                _processIndex = _undoStack.Count - 1;
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }
    }
}
