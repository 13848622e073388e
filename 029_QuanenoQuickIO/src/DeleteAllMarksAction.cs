/*
 * Clears every mark and resets the last number to 0. The undo copy keeps the old list and number,
 * while the redo copy is empty with number 0.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO
{
    internal class DeleteAllMarksAction : AbstractMarkAction
    {
        public DeleteAllMarksAction(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        protected internal override bool Run(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            CopyMark(UndoMarks);
            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            ViewModel.TelrevanFile.Marks = new ObservableCollection<Mark>();
            // Resetting to 0 makes the next automatically numbered insert get 1.
            ViewModel.MarkEditViewModel.LastNumber = 0;
            CopyMark(RedoMarks);
            RedoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedMarks();

            return true;
        }
    }
}
