/*
 * Replaces the mark list with one built by GuiFactory.ConvertCueToMark from the file, the maximum
 * mark number and the current last number. Copies from before and after are kept for undo.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Factory;
using System.Collections.ObjectModel;
using System.Threading;

namespace Quaneno.Quick_IO
{
    internal class ConvertCueToMarkAction : AbstractMarkAction
    {
        public ConvertCueToMarkAction(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            CopyMark(UndoMarks);
            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            // The factory returns a pair: the new marks, and the last number to use after the
            // conversion.
            var result = GuiFactory.ConvertCueToMark(ViewModel.TelrevanFile, ViewModel.MarkEditViewModel.MaxNumber, UndoLastNumber);
            var lastNumber = result.Item2;
            ViewModel.TelrevanFile.Marks = new ObservableCollection<Mark>(result.Item1);
            CopyMark(RedoMarks);
            ViewModel.MarkEditViewModel.LastNumber = lastNumber;
            RedoLastNumber = lastNumber;
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedMarks();

            return true;
        }
    }
}
