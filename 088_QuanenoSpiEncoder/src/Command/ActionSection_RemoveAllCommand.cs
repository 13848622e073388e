using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Command {
    /// <summary>
    /// Action列「全てのFilesを削除」のCommand
    /// </summary>
    internal class ActionSection_RemoveAllCommand : Abstract_Window_MenuItemCommand {
        /// <summary>
        /// ActionDataGrid
        /// </summary>
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public ActionSection_RemoveAllCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_RemoveAll, true) {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        protected override void Execute() {
            // The selection is cleared before removal so the grid keeps no selected items that are
            // no longer in the list.
            this.DataGrid.SelectedItems.Clear();

            //UndoManager.Pushで実行処理を行う。
            this.ViewModel.UndoManager.Push(new ActionSection_RemoveAllAction(this.ViewModel));
        }

        /// <summary>
        /// 実行可能かどうかを判定します
        /// </summary>
        /// <returns>true = 可能; false = 不可能</returns>
        protected override bool CanExecute() {
            // Any lookup failure disables the command.
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrid == null) {
                    // The grid is found once under the window and cached.
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(this.Window);
                }
                if (this.DataGrid == null) {
                    return false;
                }
                // A missing project counts as an empty list, which leaves the command disabled.
                return (this.ViewModel?.Project?.ActionSection.Items.Count ?? 0) == 0 ? false : true;
            } catch {
                return false;
            }
        }
    }
}
