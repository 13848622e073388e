/*
 * Applies a level-low action to the loaded data and records it for undo, keeping file drop off
 * while it runs. The command is available only with sample data loaded and a selection of at least
 * one sample.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// LevelLowCommand
    /// </summary>
    internal class LevelLowCommand : AbstractMenuItemCommand {
        /// <summary>
        /// LevelLowCommand
        /// </summary>
        internal LevelLowCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.LevelLow, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                var action = new LevelLowAction(ViewModel);
                // A failed action is not pushed, so undo never steps back over something that did
                // not happen.
                if (action.Execute(default, null)) {
                    ViewModel.UndoManager.Push(action);
                }
            } catch (OutOfMemoryException) {
                // An out-of-memory failure becomes a message to the user, and drop is re-enabled
                // by the finally block afterwards.
                MessageFactory
                    .MessageBoxShow(
                        ErrorCode.E0013,
                        Gui.FormSingleton.MainForm,
                        System.Windows.MessageBoxButton.OK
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
