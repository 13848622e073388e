/*
 * Sets one mark's number and records the mark list and last number, before and after, for undo.
 * Here base.Execute only stops playback and copies the selection, because Run does nothing.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO
{
    internal class ChangeNumberMarkAction : AbstractMarkAction
    {
        protected Mark Mark { get; }

        protected ushort Number { get; }

        public ChangeNumberMarkAction(Gui.ViewModel viewModel , Mark mark , ushort number = 1) : base(viewModel)
        {
            Mark = mark;
            Number = number;
        }

        public override bool Execute(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken))
            {
                return false;
            }

            CopyMark(UndoMarks);
            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            // The mark is edited in place, so the redo copy includes the change only if this mark
            // is an instance from the file's list.
            Mark.Number = Number;
            CopyMark(RedoMarks);
            ViewModel.MarkEditViewModel.LastNumber = Number;
            RedoLastNumber = Number;
            // The old collection is replaced with a new one holding the same marks, as Undo and
            // Redo also do.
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
