/*
 * Base for commands that act on the window that contains the control passed as the command
 * parameter. CanExecute finds that window and stores it so a derived Execute can use it.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System.Windows;

    using Quaneno.CALVAVO.Core;

    internal abstract class AbstractWindowCommand : ICommands
    {
        protected AbstractWindowCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected ViewModel ViewModel { get; }

        protected Window Window { get; private set; } = null!;

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            if (parameter is not DependencyObject dependencyObject)
            {
                return false;
            }

            // Window is reassigned on every CanExecute call, so the derived Execute methods call
            // CanExecute first to refresh it.
            Window = Window.GetWindow(dependencyObject);
            return Window != null;
        }
    }
}
