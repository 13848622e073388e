/*
 * Backs a dialog that edits a single level value and applies it to the shared ViewModel as an
 * undoable LevelControlAction. Iinitialization arms it, and Cancel or Verify act only while it is
 * armed and then disarm it. The nested cancel and verify commands take the dialog Window as their
 * parameter, run the matching step and close the window.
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
    public class LevelControlViewModel
    {
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// True only between Iinitialization and the next Cancel or Verify, so a second Cancel or
        /// Verify does nothing.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        public UndoBaseOption<int> Level { get; } = new UndoBaseOption<int>(0, true);

        internal LevelControlViewModel(ViewModel viewModel)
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
            var action = new LevelControlAction(ViewModel);
            // An undo entry is added only when the action reports success.
            if (action.Execute()) ViewModel.UndoManager.Push(action);
            IsIinitialization = default(bool);
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            Level.Cancel();
        }

        #region Command

        /// <summary>
        /// A new command is created on every read.
        /// </summary>
        public ICommand CancelCommand { get { return new LevelControlCancelCommand(this); } }
        public ICommand VerifyCommand { get { return new LevelControlVerifyCommand(this); } }

        private abstract class AbstractLevelControlCommand : ICommands
        {
            protected LevelControlViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractLevelControlCommand(LevelControlViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                // This assignment is how Execute learns which window to close, so it happens on
                // every check.
                Window = parameter as Window;
                return ViewModel != null && Window != null;
            }
        }

        private class LevelControlCancelCommand : AbstractLevelControlCommand
        {
            public LevelControlCancelCommand(LevelControlViewModel viewModel)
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

        private class LevelControlVerifyCommand : AbstractLevelControlCommand
        {
            public LevelControlVerifyCommand(LevelControlViewModel viewModel)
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
                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Verify is allowed only when the edited level reports Success.
                return base.CanExecute(parameter) && ViewModel.Level.Success;
            }
        }
        #endregion
    }
}
