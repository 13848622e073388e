/*
 * Holds the level, time and delay values edited in a dialog and commits them as one undoable
 * QActionLevelAction. Iinitialization opens an edit session and calls Cancel on all three values.
 * Cancel and Verify return at once unless a session is open, and both end it. Verify calls Verify
 * on time, delay and level in that order, then executes the action on the shared ViewModel and
 * pushes it onto the UndoManager only if Execute returns true.
 */
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class LevelViewModel
    {
        protected ViewModel ViewModel { get; }
        protected bool IsIinitialization { get; private set; }

        /// <summary>
        /// Level is constructed with 60, time and delay with 0.
        /// </summary>
        public UndoBaseOption<int> Level { get; } = new UndoBaseOption<int>(60, true);
        public UndoBaseOption<int> Time { get; } = new UndoBaseOption<int>(0, true);
        public UndoBaseOption<int> Delay { get; } = new UndoBaseOption<int>(0, true);

        internal LevelViewModel(ViewModel viewModel) => ViewModel = viewModel;

        internal void Cancel()
        {
            if (!IsIinitialization)
            {
                return;
            }

            Time.Cancel();
            Delay.Cancel();
            Level.Cancel();

            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
            {
                return;
            }

            Time.Verify();

            Delay.Verify();

            Level.Verify();

            var action = new QActionLevelAction(ViewModel);
            if (action.Execute())
            {
                ViewModel.UndoManager.Push(action);
            }

            IsIinitialization = false;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;

            Time.Cancel();
            Delay.Cancel();
            Level.Cancel();
        }

        /// <summary>
        /// Both properties create a fresh command on each read.
        /// </summary>
        public ICommand CancelCommand => new LevelCancelCommand(this);
        public ICommand VerifyCommand => new LevelVerifyCommand(this);

        private abstract class AbstractLevelCommand : ICommands
        {
            protected LevelViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractLevelCommand(LevelViewModel viewModel) => ViewModel = viewModel;

            public override bool CanExecute(object parameter)
            {
                // The parameter must be the dialog window; it is stored here, and Execute relies
                // on CanExecute having run first.
                Window = parameter as Window;
                return ViewModel != null && Window != null;
            }
        }

        private class LevelCancelCommand : AbstractLevelCommand
        {
            public LevelCancelCommand(LevelViewModel viewModel) : base(viewModel)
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

        private class LevelVerifyCommand : AbstractLevelCommand
        {
            public LevelVerifyCommand(LevelViewModel viewModel) : base(viewModel)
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
                    // Error E0013 is shown on OutOfMemoryException, and the window is closed
                    // either way.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }

                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // All three values must report Success before the change can be applied.
                return base.CanExecute(parameter) && ViewModel.Level.Success && ViewModel.Time.Success && ViewModel.Delay.Success;
            }
        }
    }
}
