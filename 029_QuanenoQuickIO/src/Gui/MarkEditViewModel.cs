/*
 * Lets the user pick a mark number from 1 to MaxNumber, for either an existing mark or a new mark
 * at an address, and applies the choice through undoable actions on the shared ViewModel. A Mark
 * whose Number is ushort.MaxValue is one that has not been placed yet, and the address overload
 * builds such a mark. Iinitialization must come before Cancel or Verify. Both do nothing when the
 * flag is clear, and both clear it after running.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class MarkEditViewModel
    {
        protected bool IsIinitialization { get; private set; } = false;
        public ushort LastNumber { get; set; }
        public BaseOption<bool> IsAddMark { get; } = new BaseOption<bool>(false, true, "+1");
        public ushort MaxNumber { get; } = 255;
        public UndoListOption<ushort> Number { get; }
        protected Mark Mark { get; private set; } = null;
        protected ViewModel ViewModel { get; }

        public MarkEditViewModel(ViewModel viewModel)
        {
            var numbers = new List<ushort>();
            // The choices run from 1 through 255 inclusive, so 0 is never offered.
            for (ushort index = 1; index <= MaxNumber; index++)
                numbers.Add(index);
            Number = new UndoListOption<ushort>(1, true, numbers.ToArray(), "D3");
            ViewModel = viewModel;
        }

        internal void Iinitialization(Mark mark)
        {
            IsIinitialization = true;
            Mark = mark;
            Number.Cancel();
            // A new mark keeps the number left by Number.Cancel, while an existing mark preselects
            // its own number.
            if (!(Mark is null) && Mark.Number != ushort.MaxValue)
            {
                Number.Value = Mark.Number;
            }
        }

        internal void Iinitialization(int address)
        {
            // The address is cast to uint for the position, and the number is set to
            // ushort.MaxValue so that Verify treats the mark as new.
            Iinitialization(new Mark((uint)address, ushort.MaxValue));
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;
            Number.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;
            Number.Verify();
            // For a new mark, an InsertMarkAction places it at Mark.Position with the chosen
            // number.
            if (!(Mark is null) && Mark.Number == ushort.MaxValue)
                {
                    var action = new InsertMarkAction(ViewModel, Number.Value, (int)Mark.Position);
                    if (action.Execute())
                        ViewModel.UndoManager.Push(action);
                }
            // This block runs for any non-null Mark, including right after the insert above. It
            // builds a ChangeNumberMarkAction for the same Mark object with the chosen number.
            if(!(Mark is null))
            {
                var action = new ChangeNumberMarkAction(ViewModel, Mark, Number.Value);
                if (action.Execute())
                    ViewModel.UndoManager.Push(action);
            }
            IsIinitialization = false;
        }

        public ICommand CancelCommand => new MarkEditCancelCommand(this);
        public ICommand VerifyCommand => new MarkEditVerifyCommand(this);

        internal class MarkEditCancelCommand : AbstractMarkEditCommand
        {
            public MarkEditCancelCommand(MarkEditViewModel markEditViewModel) : base(markEditViewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || MarkEditViewModel is null || window is null)
                    return;
                MarkEditViewModel.Cancel();
                window.Close();
            }
        }

        internal class MarkEditVerifyCommand : AbstractMarkEditCommand
        {
            public MarkEditVerifyCommand(MarkEditViewModel markEditViewModel) : base(markEditViewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || MarkEditViewModel is null || window is null)
                    return;
                try
                {
                    MarkEditViewModel.Verify();
                }
                catch (System.OutOfMemoryException)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, window, MessageBoxButton.OK);
                }
                // DialogResult is set to true even when E0013 was shown, so a ShowDialog caller
                // sees true in both cases.
                window.DialogResult = true;
                window.Close();
            }
        }

        internal abstract class AbstractMarkEditCommand : ICommands
        {
            protected MarkEditViewModel MarkEditViewModel { get; }

            protected AbstractMarkEditCommand(MarkEditViewModel markEditViewModel)
            {
                MarkEditViewModel = markEditViewModel;
            }
        }
    }
}
