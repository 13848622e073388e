/*
 * Clears every download step of whichever update action, Memory or SPIFlash, owns the list shown
 * in the step-settings dialog. CanExecute finds the dialog's grid, picks that action, and reports
 * true only while steps remain. Execute reruns it so that Option and DataGrid are current, cancels
 * any cell edit, then empties the list.
 */
using System.Collections;
using System.Windows.Controls;

using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// 下载步骤マイコン設定画面の全て削除クリックイベント
    /// </summary>
    internal class DownloadStepSettingsRemoveAllCommand : AbstractWindowCommand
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
        internal DownloadStepSettingsRemoveAllCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 全て削除
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            // Discards an unfinished cell edit before the rows it belongs to are removed.
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            while (Option.Steps.Value.Count > 0)
            {
                // Each pass removes the last step, so the index passed is always in range and no
                // remaining step shifts; with 3 steps it removes 2, then 1, then 0.
                Option.RemoveStep(Option.Steps.Value.Count - 1);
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
            return Option.Steps.Value.Count > 0;
        }
    }
}
