/*
 * Moves the selected download steps up one row in the step-settings dialog. CanExecute finds the
 * grid and chooses the Memory or SPIFlash update action whose steps match the dialog's item
 * source. It also builds the ascending list of selected indexes that can still move. Execute
 * reruns it, cancels any cell edit and calls Move once per index.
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
    /// 下载步骤マイコン設定画面の上に移動クリックイベント
    /// </summary>
    internal class DownloadStepSettingsUpCommand : AbstractWindowCommand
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
        /// 移動箇所
        /// </summary>
        protected List<int> Indexs { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal DownloadStepSettingsUpCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            foreach (int index in Indexs)
            {
                // Each call pairs a selected row with the row directly above it, taking rows from
                // the top down.
                Option.Move(index - 1, index);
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
            Indexs = Option.Steps.Value.Where(item => item.IsSelected.Value).Select(item => item.Index).ToList();
            if (Indexs.Count == 0) return false;
            Indexs.Sort();
            // 最初の行かどうか
            if (Indexs[0] == 0)
            {
                // Drops the unbroken run of selected rows that starts at row 0, since those rows
                // have nowhere to go: selected [0, 1, 3] loses 0 and 1, stops at i = 2 and leaves
                // [3], which is then paired with row 2.
                for (int i = 0; i < Option.Steps.Value.Count; i++)
                {
                    if (Indexs.Count == 0 || Indexs[0] != i) break;
                    Indexs.RemoveAt(0);
                }
            }

            // If every selected row was in that top run, nothing can move and the command is
            // disabled.
            return Indexs.Count > 0;
        }
    }
}
