/*
 * Runs the menu command that sorts the action list by label name as an undoable step. CanExecute
 * finds and caches the window's ActionDataGrid, and Execute uses that cached grid. The command is
 * offered only when the action section has at least two items.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System.Windows.Controls;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// グループ: グループ化メニューのアイテムのコマンド
    /// アイテム: ラベル名でソート(_L)
    /// </summary>
    internal class ActionLabelSortCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// Set lazily by CanExecute and then cached. Execute dereferences it, so CanExecute must
        /// have returned true at least once before Execute runs.
        /// </summary>
        protected internal DataGrid DataGrid { get; private set; }

        public ActionLabelSortCommand(ViewModel viewModel) : base ( viewModel, MenuItemType.ActionLabelSort, true )
        {
        }

        protected override void Execute()
        {
            this.ViewModel.AllowDrop = false;
            // Clears the grid selection before the rows are reordered. The sorting itself is not
            // done here; it is handed to the undo manager as an ActionLabelSortAction.
            this.DataGrid.SelectedItems.Clear();
            this.ViewModel.UndoManager.Push(new ActionLabelSortAction(this.ViewModel));
            this.ViewModel.AllowDrop = true;
        }

        protected override bool CanExecute()
        {
            try
            {
                if (this.Window == null)
                {
                    return false;
                }
                if (this.DataGrid == null)
                {
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(this.Window);
                }
                if (this.DataGrid == null)
                {
                    return false;
                }
                // A null view model or project makes the lifted comparison false. A single item
                // has nothing to reorder.
                if ( this.ViewModel?.Project?.ActionSection.Items.Count >= 2 )
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
