/*
 * Removes one mark from the file's list, sorts what remains, and saves the list before and after
 * for undo. The last number is left as it was.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Quick_IO
{
    internal class DeleteMarkAction : AbstractMarkAction
    {
        protected Mark Mark { get; }

        public DeleteMarkAction(Gui.ViewModel viewModel, Mark mark) : base(viewModel)
        {
            Mark = mark;
        }

        public override bool Execute(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken))
            {
                return false;
            }

            CopyMark(UndoMarks);
            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
            var marks = ViewModel.TelrevanFile.Marks.ToList();
            // Only the first mark equal to the given one is removed. When none matches, the list
            // is still replaced and the edit is still recorded.
            for (var i = 0; i < marks.Count; i++)
            {
                if (marks[i].Equals(Mark))
                {
                    marks.RemoveAt(i);
                    break;
                }
            }
            
            // Sorting uses Mark's own comparison, so the result follows that order whatever order
            // the list had before.
            marks.Sort();
            ViewModel.TelrevanFile.Marks = new System.Collections.ObjectModel.ObservableCollection<Mark>(marks);
            CopyMark(RedoMarks);
            RedoLastNumber = ViewModel.MarkEditViewModel.LastNumber;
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
