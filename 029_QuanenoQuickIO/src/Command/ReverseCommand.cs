/*
 * Reverses the loaded data through a ReverseAction, recorded as one undoable step, while drop is
 * disabled. The command needs sample data and a non-empty selection.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ReverseCommand
    /// </summary>
    internal class ReverseCommand : AbstractMenuItemCommand {
        /// <summary>
        /// ReverseCommand
        /// </summary>
        internal ReverseCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.Reverse, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                var action = new ReverseAction(ViewModel);
                // Only a successful action is pushed onto the undo stack.
                if (action.Execute(default, null)) {
                    ViewModel.UndoManager.Push(action);
                }
            } catch (OutOfMemoryException) {
                // Running out of memory produces a message box rather than a crash, and drop is
                // restored afterwards.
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
