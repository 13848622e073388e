/*
 * Adds a mark at the given address or at the selection start, choosing the number automatically
 * unless one is given. It then sorts the list and records it, with the last number, before and
 * after for undo.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Quick_IO
{
    internal class InsertMarkAction : AbstractMarkAction
    {
        protected ushort Number { get; }

        protected int Address { get; }

        /// <summary>
        /// ushort.MaxValue and int.MinValue mean "not given", so 65535 cannot be requested as an
        /// explicit number.
        /// </summary>
        public InsertMarkAction(Gui.ViewModel viewModel , ushort number = ushort.MaxValue , int address = int.MinValue) : base(viewModel)
        {
            Number = number;
            Address = address;
        }

        public override bool Execute(System.Threading.CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken))
            {
                return false;
            }

            CopyMark(UndoMarks);

            UndoLastNumber = ViewModel.MarkEditViewModel.LastNumber;

            ushort number;

            if (Number is ushort.MaxValue)
            {
                number = UndoLastNumber;

                // The addition is done in int, so the test does not wrap. For example, last number
                // 4 with adding on and maximum 10 gives 5, and last number 10 with maximum 10
                // stays 10.
                if (ViewModel.MarkEditViewModel.IsAddMark.Value && number + 1 <= ViewModel.MarkEditViewModel.MaxNumber)
                {
                    number += 1;
                }

                // A last number of 0, as after deleting all marks, becomes 1, so an automatic
                // number is never 0.
                if (number == 0)
                {
                    number = 1;
                }
            }
            else
            {
                number = Number;
            }

            var marks = ViewModel.TelrevanFile.Marks.ToList();
            // An explicit address is used as given; otherwise the live selection start is used.
            marks.Add(new Mark((uint)(Address == int.MinValue ? ViewModel.Selected.StartAddress : Address), number));

            marks.Sort();

            ViewModel.TelrevanFile.Marks = new System.Collections.ObjectModel.ObservableCollection<Mark>(marks);
            CopyMark(RedoMarks);

            ViewModel.MarkEditViewModel.LastNumber = number;
            RedoLastNumber = number;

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
