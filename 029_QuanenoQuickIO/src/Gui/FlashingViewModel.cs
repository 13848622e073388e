/*
 * Holds the flashing settings edited in a dialog and commits them as one undoable action.
 * Iinitialization opens an edit session and calls Cancel on every setting. Cancel and Verify do
 * nothing unless a session is open, and both end it. Verify calls Verify on each setting, then
 * runs a FlashingAction against the shared ViewModel and pushes it onto its UndoManager only when
 * Execute returns true. The dialog's two commands take the window as their parameter and close it
 * after acting.
 */
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class FlashingViewModel
    {
        protected ViewModel ViewModel { get; }
        protected bool IsIinitialization { get; private set; }

        /// <summary>
        /// Each range is constructed from two equal values: 3 for frequency, 50 for duty cycle and
        /// 100 for level.
        /// </summary>
        public Range<double> Frequency { get; } = new Range<double>(3d, 3d);
        public Range<int> DutyCycle { get; } = new Range<int>(50, 50);
        public Range<int> Level { get; } = new Range<int>(100, 100);
        public UndoBaseOption<bool> Invert { get; } = new UndoBaseOption<bool>(false, true);

        internal FlashingViewModel(ViewModel viewModel) => ViewModel = viewModel;

        internal void Cancel()
        {
            if (!IsIinitialization)
            {
                return;
            }

            Frequency.Cancel();
            DutyCycle.Cancel();
            Level.Cancel();
            Invert.Cancel();

            IsIinitialization = false;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;

            Frequency.Cancel();
            DutyCycle.Cancel();
            Level.Cancel();
            Invert.Cancel();
        }

        internal void Verify()
        {
            if (!IsIinitialization)
            {
                return;
            }

            Frequency.Verify();
            DutyCycle.Verify();
            Level.Verify();
            Invert.Verify();

            var action = new FlashingAction(ViewModel);
            if (action.Execute())
            {
                ViewModel.UndoManager.Push(action);
            }

            IsIinitialization = false;
        }

        /// <summary>
        /// Each read of these properties builds a new command object bound to this view model.
        /// </summary>
        public ICommand CancelCommand => new FlashingCancelCommand(this);
        public ICommand VerifyCommand => new FlashingVerifyCommand(this);

        private abstract class AbstractFlashingCommand : ICommands
        {
            protected FlashingViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractFlashingCommand(FlashingViewModel viewModel) => ViewModel = viewModel;

            public override bool CanExecute(object parameter)
            {
                // CanExecute also stores the parameter cast to Window, so Execute must call it
                // before using Window; a parameter that is not a Window disables the command.
                Window = parameter as Window;
                return ViewModel != null && Window != null;
            }
        }

        private class FlashingCancelCommand : AbstractFlashingCommand
        {
            public FlashingCancelCommand(FlashingViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                ViewModel.Cancel();
                Window.Close();
            }
        }

        private class FlashingVerifyCommand : AbstractFlashingCommand
        {
            public FlashingVerifyCommand(FlashingViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                try
                {
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    // On OutOfMemoryException error E0013 is shown, and the window is still closed
                    // below.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }

                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Each range needs a successful Initial value and, unless Synchronize is set, a
                // successful Final value; Invert is not checked.
                return base.CanExecute(parameter)
                    && ViewModel.DutyCycle.Initial.Success
                    && (ViewModel.DutyCycle.Synchronize.Value || ViewModel.DutyCycle.Final.Success)
                    && ViewModel.Frequency.Initial.Success
                    && (ViewModel.Frequency.Synchronize.Value || ViewModel.Frequency.Final.Success)
                    && ViewModel.Level.Initial.Success
                    && (ViewModel.Level.Synchronize.Value || ViewModel.Level.Final.Success);
            }
        }
    }
}
