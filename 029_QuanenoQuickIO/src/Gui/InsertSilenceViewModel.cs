/*
 * Gathers a silence length for an insert-silence edit, in milliseconds or samples, and commits it
 * as an undoable InsertSilenceAction on the shared ViewModel. Switching ViewType converts the
 * current Length to the new unit using the file's sample rate. Iinitialization must be called
 * before Cancel or Verify take effect, and each of those clears the flag again. The two commands
 * receive the dialog Window, run Cancel or Verify and close the window.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class InsertSilenceViewModel
    {
        protected bool IsIinitialization { get; private set; } = false;
        public UndoListOption<ViewType> ViewType { get; } = new UndoListOption<ViewType>
            (Core.ViewType.Time, true, new ViewType[] { Core.ViewType.Time, Core.ViewType.Sample });
        public UndoBaseOption<int> Length { get; } = new UndoBaseOption<int>(0, true);
        protected ViewModel ViewModel { get; }

        internal InsertSilenceViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
            // The handler assumes Length is still in the old unit when the view changes. At 44100
            // Hz, 250 ms becomes 250 × 44100 / 1000 = 11025 samples, and 11025 samples converts
            // back to 250 ms. Halves round away from zero. A Length of 1 sample becomes 0 ms,
            // because 1000 / 44100 is about 0.023.
            ViewType.ValueChanged += (value, newValue) =>
            {
                switch (newValue)
                {
                    case Core.ViewType.Sample:
                        Length.Value = Convert.ToInt32(Math.Round(Length.Value * (double)ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000.0d, MidpointRounding.AwayFromZero));
                        break;
                    case Core.ViewType.Time:
                        Length.Value = Convert.ToInt32(Math.Round(Length.Value * 1000d / (double)ViewModel.TelrevanFile.Format.SamplesPerSecond, MidpointRounding.AwayFromZero));
                        break;
                }
            };
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;
            Length.Cancel();
            ViewType.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;
            Length.Verify();
            ViewType.Verify();
            // The action takes its input from the shared ViewModel, and only a successful Execute
            // is pushed to the undo stack.
            var action = new InsertSilenceAction(ViewModel);
            if (action.Execute())
                ViewModel.UndoManager.Push(action);
            IsIinitialization = false;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            Length.Cancel();
            ViewType.Cancel();
        }

        public ICommand CancelCommand => new InsertSilenceCancelCommand(this);
        public ICommand VerifyCommand => new InsertSilenceVerifyCommand(this);

        public class InsertSilenceCancelCommand : ICommands
        {
            protected InsertSilenceViewModel InsertSilenceViewModel { get; }

            public InsertSilenceCancelCommand(InsertSilenceViewModel insertSilenceViewModel)
            {
                InsertSilenceViewModel = insertSilenceViewModel;
            }

            public override void Execute(object parameter)
            {
                // A null or non-Window parameter leaves the view model untouched and closes
                // nothing.
                if (!(parameter is Window window) || InsertSilenceViewModel is null || window is null)
                    return;
                InsertSilenceViewModel.Cancel();
                window.Close();
            }
        }

        public class InsertSilenceVerifyCommand : ICommands
        {
            protected InsertSilenceViewModel InsertSilenceViewModel { get; }

            public InsertSilenceVerifyCommand(InsertSilenceViewModel insertSilenceViewModel)
            {
                InsertSilenceViewModel = insertSilenceViewModel;
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || InsertSilenceViewModel is null || window is null)
                    return;
                try
                {
                    InsertSilenceViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    // Running out of memory shows E0013, and the window closes either way.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, window, MessageBoxButton.OK);
                }
                window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Disabled while Length is zero or its Success flag is false, so an empty insert
                // cannot be confirmed.
                return 0 != InsertSilenceViewModel.Length.Value && InsertSilenceViewModel.Length.Success;
            }
        }
    }
}
