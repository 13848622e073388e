/*
 * Validates the step list shown in the step-settings dialog and, when it passes, accepts and
 * closes the dialog. CanExecute locates the grid and chooses the Memory or SPIFlash update action
 * by comparing its steps with the dialog's item source, then checks every step. Execute reruns
 * that check, cancels any cell edit and sets DialogResult to true.
 */
using System.Collections;
using System.Linq;
using System.Windows.Controls;

using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// 下载步骤设定マイコン設定画面のOKイベント
    /// </summary>
    internal class DownloadStepSettingsOKCommand : AbstractWindowCommand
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
        internal DownloadStepSettingsOKCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// OK
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            this.Window.DialogResult = true;
            this.Window.Close();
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
            bool check = true;
            foreach (DownloadStep item in Option.Steps.Value)
            {
                // Only the last step may have a Value that converts to -1; any earlier step with
                // that Value blocks OK.
                if (!item.Last && (int)item.Value == -1)
                {
                    check = false;
                    break;
                }
                // A step whose Value is not -1 needs a StartIndex no greater than its EndIndex, so
                // a range of 5 to 3 fails.
                if ((int)item.Value != -1 && item.StartIndex.Value > item.EndIndex.Value)
                {
                    check = false;
                    break;
                }
            }
            if (!check) return check;

            // Even when every row is valid, at least one step must have a Value other than -1.
            return Option.Steps.Value.Where(item => (int)item.Value != -1).Count() > 0;
        }
    }
}
