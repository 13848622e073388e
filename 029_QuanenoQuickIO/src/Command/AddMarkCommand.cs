/*
 * Inserts a mark at the sample shown in the edit panel and records it for undo. InternalCanExecute
 * finds and caches the EditPanel and CtrlPanel, and Execute reads the cached EditPanel, so a
 * CanExecute check must run before Execute. The command is offered only when sample data is
 * loaded, the mouse is over the control panel, and no mark already sits at that sample.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Linq;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// AddMarkCommand
    /// </summary>
    internal class AddMarkCommand : AbstractMenuItemCommand {
        /// <summary>
        /// AddMarkCommand
        /// </summary>
        internal AddMarkCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.AddMark, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                // Playback is stopped before the marks change.
                ViewModel.Player?.Stop();

                var action = new InsertMarkAction(
                    ViewModel,
                    65535,
                    EditPanel.ViewSample
                );

                // Only an action that reports success goes onto the undo stack, so a failed insert
                // leaves nothing to undo.
                if (action.Execute(default, null)) {
                    ViewModel.UndoManager.Push(action);
                }
            } catch (OutOfMemoryException) {
                // Running out of memory during the insert is reported to the user instead of
                // ending the program.
                MessageFactory
                    .MessageBoxShow(
                        ErrorCode.E0013,
                        FormSingleton.MainForm,
                        System.Windows.MessageBoxButton.OK
                    );
            } finally {
                // Drop is re-enabled on every exit path, including the memory error.
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) {
            // The lookups run only while the cache is empty, so once the panels are found they are
            // reused on later checks.
            if (EditPanel == null) {
                EditPanel = Window?.GetFirstChildOfTypes<EditPanel>(); ;
            }

            if (CtrlPanel == null) {
                CtrlPanel = EditPanel?.GetFirstChildOfTypes<CtrlPanel>();
            }

            // The last clause rejects a duplicate: if a mark already sits at ViewSample, for
            // example 1200, another mark at 1200 is refused.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   CtrlPanel != null &&
                   ICommands.Inside(Mouse.GetPosition(CtrlPanel), CtrlPanel) &&
                   ViewModel.TelrevanFile.Marks.All(
                      ( mark ) => mark.Position != EditPanel.ViewSample
                   );
        }

        /// <summary>
        /// CtrlPanel
        /// </summary>
        protected CtrlPanel CtrlPanel { get; private set; }

        /// <summary>
        /// EditPanel
        /// </summary>
        protected EditPanel EditPanel { get; private set; }
    }
}
