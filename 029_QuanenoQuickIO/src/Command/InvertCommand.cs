/*
 * Applies an invert action to the loaded data as one undoable step, with drop disabled during the
 * work. The command is offered only when data is loaded and the selection is not empty.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// InvertCommand
    /// </summary>
    internal class InvertCommand : AbstractMenuItemCommand {
        /// <summary>
        /// InvertCommand
        /// </summary>
        internal InvertCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.Invert, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                var action = new InvertAction(ViewModel);
                // Only an action that reports success goes onto the undo stack.
                if (action.Execute(default, null)) {
                    ViewModel.UndoManager.Push(action);
                }
            } catch (OutOfMemoryException) {
                // Running out of memory is reported with a message box instead of ending the
                // program, and the finally block still restores drop.
                MessageFactory
                    .MessageBoxShow(
                        ErrorCode.E0013,
                        Gui.FormSingleton.MainForm, System.Windows.MessageBoxButton.OK
                    );
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length != 0;
    }
}
