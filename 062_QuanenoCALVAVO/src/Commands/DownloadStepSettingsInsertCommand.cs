/*
 * Inserts a copy of every selected download step at that step's position in the step-settings
 * dialog. CanExecute does the setup that Execute relies on. It reads the dialog's grid and item
 * source, picks the Memory or SPIFlash update action whose step list is the one shown, and
 * collects the selected indexes in descending order. Execute calls CanExecute first so that these
 * fields are fresh.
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
    /// 下载步骤设定マイコン設定画面の挿入イベント
    /// </summary>
    internal class DownloadStepSettingsInsertCommand : AbstractWindowCommand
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
        /// 挿入箇所
        /// </summary>
        protected List<int> Indexs { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal DownloadStepSettingsInsertCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            foreach (int index in Indexs)
            {
                // Descending order keeps the pending indexes valid: with rows 1 and 3 selected,
                // inserting at 3 first leaves row 1 where it was.
                Option.InsertStep(index, Option.Steps.Value[index].Value);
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
            Indexs.Sort();
            Indexs.Reverse();

            // The insert is allowed only if every selected row still fits: 8 steps plus 2 selected
            // against a limit of 10 passes, while 3 selected fails.
            return Option.Steps.Value.Count + Indexs.Count <= Option.MAX_STEPS_COUNT;
        }
    }
}
