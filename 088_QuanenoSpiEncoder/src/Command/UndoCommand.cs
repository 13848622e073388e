/*
 * Runs the edit-menu command that stops any playback and reverts the last change through the undo
 * manager. File drop is disabled while this happens.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// グループ: 編集メニューのアイテムのコマンド
    /// アイテム: 元に戻す
    /// </summary>
    internal class UndoCommand : Abstract_Window_MenuItemCommand
    {
        public UndoCommand(ViewModel viewModel) : base ( viewModel, MenuItemType.Undo, true)
        {
        }

        protected override void Execute()
        {
            try
            {
                // Drop is turned off while the undo stack changes. The finally block turns it back
                // on even if Undo throws.
                this.ViewModel.AllowDrop = false;
                this.ViewModel.Player?.Stop();
                this.ViewModel.UndoManager.Undo();
            }
            finally
            {
                this.ViewModel.AllowDrop = true;
            }
        }

        protected override bool CanExecute()
        {
            // Requires an open project, an enabled undo manager and a change to revert. A null
            // view model ends the check before UndoManager is read.
            return this.ViewModel?.ProjectStatus?.HaveProject == true && this.ViewModel.UndoManager.Enable && this.ViewModel.UndoManager.CanUndo;
        }
    }
}
