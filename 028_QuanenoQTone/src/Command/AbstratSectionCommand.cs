/*
 * Base for commands that act on a data grid. CanExecute takes an object array whose first item
 * must be a DataGrid, caches it, and leaves the final answer to the subclass's RunCanExecute.
 * Execute checks again, ends any pending cell edit on the cached grid, and then calls RunExecute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal abstract class AbstratSectionCommand : AbstractCommand {
        protected abstract void RunExecute();
        protected abstract bool RunCanExecute();
        protected AbstratSectionCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType) {}

        public sealed override void Execute(object parameter) {
            try {
                // A failed check throws into the empty catch, so an unusable parameter does
                // nothing and gives no message.
                if (!CanExecute(parameter)) throw new Exception();
                DataGrid.CancelEdit();
                RunExecute();
            } catch { }
        }

        public sealed override bool CanExecute(object parameter) {
            try {
                if (!(parameter is object[] args)) {
                    return SetEnabled(false);
                }
                // VerifyValues with 2 runs before args[0] is cast, and every failing path reports
                // the command as disabled through SetEnabled.
                if (!VerifyValues(args, 2)) {
                    return SetEnabled(false);
                }
                DataGrid = args[0] as DataGrid;
                if (DataGrid == null) {
                    return SetEnabled(false);
                }
                return SetEnabled(RunCanExecute());
            } catch {
                return SetEnabled(false);
            }
        }
    }
}
