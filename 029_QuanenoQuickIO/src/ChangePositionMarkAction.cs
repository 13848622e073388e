/*
 * Moves one mark to a new sample position and records the mark list, before and after, for undo.
 * The last number is saved unchanged, so Undo and Redo both restore the same value.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO
{
    internal class ChangePositionMarkAction : AbstractMarkAction
    {
        protected Mark Mark { get; }

        protected uint Position { get; }

        public ChangePositionMarkAction(Gui.ViewModel viewModel , Mark mark , uint position) : base(viewModel)
        {
            Mark = mark;
            Position = position;
        }

        public override bool Execute(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken))
            {
                return false;
            }

            CopyMark(UndoMarks);
            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            // The mark is edited in place, so the redo copy shows the move only when this mark
            // belongs to the file's list. The list is not re-sorted afterwards.
            Mark.Position = Position;
            CopyMark(RedoMarks);
            RedoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            ViewModel.TelrevanFile.Marks = new ObservableCollection<Mark>(ViewModel.TelrevanFile.Marks);
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedMarks();

            return true;
        }

        protected internal override bool Run(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            return true;
        }
    }
}
