/*
 * Deletes the selected download steps from the list shown in the step-settings dialog. CanExecute
 * finds the grid and chooses the Memory or SPIFlash update action whose steps match the dialog's
 * item source. It returns true only when at least one step is selected. Execute reruns it, cancels
 * any cell edit and removes the selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// 下载步骤マイコン設定画面の削除クリックイベント
    /// </summary>
    internal class DownloadStepSettingsRemoveCommand : AbstractWindowCommand
    {
        /// <summary>
        /// 下载步骤设定
        /// </summary>
        protected DownloadUpdateAction Option { get; private set; }
        /// <summary>
        /// DataGrid
        /// </summary>
        protected DataGrid DataGrid { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal DownloadStepSettingsRemoveCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            // Discards an unfinished cell edit before its rows disappear.
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            List<int> indexs = Option.Steps.Value.Where(item => item.IsSelected.Value).Select(item => item.Index).ToList();
            // Sorting and then reversing gives descending order, so each removal shifts only rows
            // already handled: with rows 1 and 3 selected, row 3 goes first and row 1 is still at
            // index 1.
            indexs.Sort();
            indexs.Reverse();
            foreach (int index in indexs)
            {
                Option.RemoveStep(index);
            }
        }

        /// <summary>
        /// 是否允许执行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            IEnumerable steps = (this.Window as DownloadStepSettingsDialog)?.ItemsSource;
            DataGrid = (this.Window as DownloadStepSettingsDialog)?.EditDataGrid;
            if (steps == null || DataGrid == null) return false;

            Option = ViewModel.Project.Memory.Update.Steps.Value.Equals(steps) ? ViewModel.Project.Memory.Update : ViewModel.Project.SPIFlash.Update;
            return Option.Steps.Value.Where(item => item.IsSelected.Value).Count() > 0;
        }
    }
}
