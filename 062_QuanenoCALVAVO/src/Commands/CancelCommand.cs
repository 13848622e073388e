/*
 * Cancels the project connection's running work. The command is enabled only when the parameter
 * sits inside a window and the connection reports that it is busy.
 */
namespace Quaneno.CALVAVO.Commands
{
    using Quaneno.CALVAVO.Core;

    internal class CancelCommand : AbstractWindowCommand
    {
        internal CancelCommand(ViewModel viewModel)
            : base(viewModel)
        {
            // ignored
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            ViewModel.Project.Connection.Cancel();
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter) => base.CanExecute(parameter) && ViewModel.Project.Connection.IsBusy;
    }
}
