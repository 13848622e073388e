/*
 * Base for commands that act on a DataGrid passed as the first entry of an object[] command
 * parameter. CanExecute checks the parameter, keeps the grid in DataGrid and then asks the
 * subclass through RunCanExecute. Execute repeats that check, cancels any open grid edit and calls
 * RunExecute. Exceptions in both paths are caught and dropped: a failed Execute does nothing and a
 * failed CanExecute reports disabled.
 */
using System;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Command
{
    internal abstract class AbstratSectionCommand : AbstractCommand
    {
        protected abstract void RunExecute();
        protected abstract bool RunCanExecute();

        protected AbstratSectionCommand(Gui.ViewModel viewModel, Core.MenuItemType menuItemType) : base(viewModel, menuItemType) { }
        public sealed override void Execute(object parameter)
        {
            try
            {
                // check parameter
                if (CanExecute(parameter) == false)
                    throw new Exception();


                // run command
                DataGrid.CancelEdit();
                // CancelEdit runs first so that an open cell edit is dropped before RunExecute
                // changes the grid.
                RunExecute();
            }
            catch { }
        }
        public sealed override bool CanExecute(object parameter)
        {
            try
            {
                // check values and can execute
                var values = parameter as object[];
                if (values == null)
                    return SetEnabled(false);
                if (VerifyValues(values, 2) == false)
                    return SetEnabled(false);
                // Execute reads this cached grid, which is set only by the CanExecute call it
                // makes first.
                DataGrid = values[0] as DataGrid;
                if (DataGrid == null)
                    return SetEnabled(false);
                return SetEnabled(RunCanExecute());
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
