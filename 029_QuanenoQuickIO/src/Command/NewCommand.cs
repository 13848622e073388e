/*
 * Asks the user to confirm, then runs a NewAction and records it for undo. Playback stops before
 * the prompt. Unlike the editing commands, this one does not toggle drop. The command is offered
 * whenever a file is loaded.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Windows;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// NewCommand
    /// </summary>
    internal class NewCommand : AbstractMenuItemCommand {
        /// <summary>
        /// NewCommand
        /// </summary>
        public NewCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.New, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            ViewModel.Player?.Stop();

            // Any answer other than Yes leaves everything as it is.
            if (MessageFactory.MessageBoxShow(ErrorCode.I0000, Gui.FormSingleton.MainForm, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                try {
                    var action = new NewAction(ViewModel);
                    // Pushing only on success keeps failed actions off the undo stack.
                    if (action.Execute(default, null)) {
                        ViewModel.UndoManager.Push(action);
                    }
                } catch (OutOfMemoryException) {
                    // An out-of-memory failure shows a message instead of ending the program.
                    MessageFactory
                        .MessageBoxShow(
                            ErrorCode.E0013,
                            Gui.FormSingleton.MainForm,
                            System.Windows.MessageBoxButton.OK
                        );
                }
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) => ViewModel.TelrevanFile != null;
    }
}
