/*
 * Enables and runs an undoable move-up of the selected Action rows. CanExecute finds and keeps the
 * Action grid, builds the ascending list of selected indices, and removes the leading run that
 * starts at 0, since those rows cannot rise further. Execute passes the remaining indices to
 * ActionSection_UpAction through the undo manager, relying on the list CanExecute just built.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// ActionSection「順序を上げる」のCommand
    /// </summary>
    internal class ActionSection_UpCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// ActionDataGrid
        /// </summary>
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

        /// <summary>
        /// ActionIndex
        /// </summary>
        protected internal List<int> ActionIndex { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public ActionSection_UpCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_Up, true) {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        protected override void Execute() {
            ViewModel.UndoManager.Push(new ActionSection_UpAction(this.ViewModel, this.ActionIndex));
        }

        /// <summary>
        /// 実行可能かどうかを判定します
        /// </summary>
        /// <returns>true = 可能; false = 不可能</returns>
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
                // Selected rows map to their positions in ActionSection.Items, and rows not found
                // are dropped. A missing project yields an empty list.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.DataGrid?.SelectedItems.Cast<Action_Section>().Select(item => this.ViewModel.Project.ActionSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                this.ActionIndex.Sort();
                if (this.ActionIndex.Count == 0)
                {
                    return false;
                }

                // Only a selection that includes the top row needs trimming. For example, [1, 2]
                // is kept as it is.
                if (this.ActionIndex[0] == 0)
                {
                    // Indices 0, 1, 2 and so on are dropped while they appear consecutively: [0,
                    // 1, 3, 5] becomes [3, 5]. Selecting every row of a three-row list, [0, 1, 2],
                    // leaves nothing, which disables the command.
                    for (int i = 0; i < this.ViewModel?.Project?.ActionSection.Items.Count; i++)
                    {
                        // The first gap ends trimming, so rows below a gap can still move up.
                        if (this.ActionIndex.Count == 0 || this.ActionIndex[0] != i)
                        {
                            break;
                        }
                        this.ActionIndex.RemoveAt(0);
                    }
                }
                return this.ActionIndex.Count != 0 ? true : false;
            }
            catch
            {
                // Any exception, such as a selected item that is not an Action_Section, disables
                // the command.
                return false;
            }
        }
    }
}
