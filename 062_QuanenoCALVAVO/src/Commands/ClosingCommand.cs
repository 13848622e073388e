/*
 * Handles the main window's closing event. If the project connection is busy, it cancels the close
 * and shows a message; otherwise the close goes ahead untouched.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System.ComponentModel;

    using Quaneno.CALVAVO.Core;
    using Quaneno.CALVAVO.Gui;
    using Quaneno.CALVAVO.Util;

    internal class ClosingCommand : ICommands
    {
        /// <inheritdoc />
        internal ClosingCommand(ViewModel viewModel, CancelEventArgs cancelEventArgs)
        {
            ViewModel = viewModel;
            CancelEventArgs = cancelEventArgs;
        }

        protected ViewModel ViewModel { get; }

        protected CancelEventArgs CancelEventArgs { get; }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            try
            {
                FormSingleton.MainForm.AllowDrop = false;
                if (ViewModel.Project.Connection.IsBusy)
                {
                    // Setting Cancel on the event args the window supplied is what stops the
                    // close.
                    CancelEventArgs.Cancel = true;
                    MessageBoxUtil.MessageBoxShow(FormSingleton.MainForm, ErrorCode.LW0001);
                }
            }
            finally
            {
                // Drop is re-enabled only when the close was cancelled; when closing proceeds it
                // is left off.
                if (CancelEventArgs.Cancel)
                {
                    FormSingleton.MainForm.AllowDrop = true;
                }
            }
        }
    }
}
