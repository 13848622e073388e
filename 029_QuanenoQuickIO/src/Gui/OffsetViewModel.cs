/*
 * Backs a dialog that edits an offset amount and applies it to the shared ViewModel as an undoable
 * OffsetAction. Iinitialization arms it, and Cancel or Verify act only while it is armed and then
 * disarm it. A zero offset counts as no change: the verify command is disabled for it, and Verify
 * applies nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Undo;
using Quaneno.Quick_IO.Factory;
using Quaneno.Core;

namespace Quaneno.Quick_IO.Gui
{
    public class OffsetViewModel
    {
        protected ViewModel ViewModel { get; }
        protected bool IsIinitialization { get; private set; }

        public UndoBaseOption<int> Level { get; } = new UndoBaseOption<int>(0, true);

        internal OffsetViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        internal void Cancel()
        {
            if (!IsIinitialization) return;
            Level.Cancel();
            IsIinitialization = default(bool);
        }

        internal void Verify()
        {
            if (!IsIinitialization) return;
            Level.Verify();
            // With Value 0 the action is skipped, but the flag below is still cleared, so a Verify
            // with 0 just ends the session.
            if (Level.Value != 0)
            {
                var action = new OffsetAction(ViewModel);
                // Pushed onto the undo stack only when Execute reports success.
                if (action.Execute()) ViewModel.UndoManager.Push(action);
            }
            IsIinitialization = default(bool);
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            Level.Cancel();
        }

        #region Command

        /// <summary>
        /// Each read returns a new command instance.
        /// </summary>
        public ICommand CancelCommand { get { return new OffsetCancelCommand(this); } }
        public ICommand VerifyCommand { get { return new OffsetVerifyCommand(this); } }

        private abstract class AbstractOffsetCommand : ICommands
        {
            protected OffsetViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractOffsetCommand(OffsetViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                Window = parameter as Window;
                // Stores the parameter as the window that Execute closes; any parameter that is
                // not a Window disables the command.
                return ViewModel != null && Window != null;
            }
        }

        private class OffsetCancelCommand : AbstractOffsetCommand
        {
            public OffsetCancelCommand(OffsetViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                ViewModel.Cancel();
                Window.Close();
            }
        }

        private class OffsetVerifyCommand : AbstractOffsetCommand
        {
            public OffsetVerifyCommand(OffsetViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                try
                {
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException) { MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK); }
                // Reached after Verify returns, or after E0013 is shown for an
                // OutOfMemoryException.
                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // For example, a valid Value of 5 enables Verify, while a valid 0 disables it.
                return base.CanExecute(parameter) && ViewModel.Level.Success && (ViewModel.Level.Value != 0);
            }
        }
        #endregion
    }
}
