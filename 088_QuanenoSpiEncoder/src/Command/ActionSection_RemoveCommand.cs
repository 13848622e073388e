/*
 * Enables and runs an undoable removal of the selected Action rows. CanExecute finds and keeps the
 * Action grid, then turns its selection into list indices in descending order. Execute clears the
 * grid selection and pushes ActionSection_RemoveAction with those indices, relying on CanExecute
 * having filled them.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder.Command {
    /// <summary>
    /// Action列「Filesを削除」のCommand
    /// </summary>
    internal class ActionSection_RemoveCommand : Abstract_Window_MenuItemCommand {
        /// <summary>
        /// ActionDataGrid
        /// </summary>
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

        /// <summary>
        /// Actionの Indexリスト
        /// </summary>
        protected List<int> ActionIndex { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public ActionSection_RemoveCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_Remove, true) {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        protected override void Execute() {
            // The selection is cleared first, so the index list computed in CanExecute is the only
            // record of which rows to remove.
            this.DataGrid.SelectedItems.Clear();

            //UndoManager.Pushで実行処理を行う。
            this.ViewModel.UndoManager.Push(new ActionSection_RemoveAction(this.ViewModel, this.ActionIndex));
        }

        /// <summary>
        /// 実行可能かどうかを判定します
        /// </summary>
        /// <returns>true = 可能; false = 不可能</returns>
        protected override bool CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrid == null) {
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(this.Window);
                }
                if (this.DataGrid == null) {
                    return false;
                }
                // Selected rows become their positions in ActionSection.Items, and unknown rows
                // (-1) are dropped. Without a project the list is empty.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.DataGrid?.SelectedItems.Cast<Action_Section>().Select(item => this.ViewModel.Project.ActionSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                this.ActionIndex.Sort();
                // Sorting then reversing gives highest first, e.g. [1, 3, 4] becomes [4, 3, 1].
                // Removing in that order does not shift the positions still pending.
                this.ActionIndex.Reverse();
                return this.ActionIndex.Count != 0 ? true : false;
            } catch {
                return false;
            }
        }
    }
}
