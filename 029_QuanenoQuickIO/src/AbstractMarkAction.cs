/*
 * Base for mark edits, which pass false for Record and so keep no sync snapshots. Subclasses save
 * deep copies of the whole mark list and of the mark editor's last number, before and after their
 * change. Undo or Redo installs one saved pair, cloning it again so the saved copies stay
 * reusable.
 */
using Quaneno.Audio.Telrevan;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Quick_IO
{
    internal abstract class AbstractMarkAction : AbstractAction
    {
        protected ushort RedoLastNumber { get; set; }

        protected ushort UndoLastNumber { get; set; }

        protected ObservableCollection<Mark> RedoMarks = new ObservableCollection<Mark>();
        
        protected ObservableCollection<Mark> UndoMarks = new ObservableCollection<Mark>();

        protected AbstractMarkAction(Gui.ViewModel viewModel) : base(viewModel, false)
        {
            
        }

        /// <summary>
        /// Clears the target first, so a repeated call replaces its contents instead of appending
        /// to them.
        /// </summary>
        protected void CopyMark(ICollection<Mark> marks)
        {
            marks.Clear();
            foreach (var mark in ViewModel.TelrevanFile.Marks)
            {
                marks.Add(mark.Clone());
            }
        }

        public override void Undo()
        {
            UnRedoAction(UndoMarks, UndoLastNumber);
        }

        public override void Redo()
        {
            UnRedoAction(RedoMarks, RedoLastNumber);
        }

        private void UnRedoAction(IEnumerable<Mark> marks , ushort lastNumber)
        {
            ViewModel.MarkEditViewModel.LastNumber = lastNumber;
            var clonedMarks = marks.Select(mark => mark.Clone()).ToList();
            ViewModel.TelrevanFile.Marks = new ObservableCollection<Mark>(clonedMarks);
            ViewModel.TelrevanFile.ChangedMarks();
        }
    }
}
