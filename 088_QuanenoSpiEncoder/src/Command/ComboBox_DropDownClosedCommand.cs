/*
 * Commits the current cell edit of a DataGrid when a combo box drop-down closes, then pushes a
 * simulated left click unless the view model's ConfirmDataGridCell flag is set.
 */
using System;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// The DataGrid arrives as the command parameter, and CanExecute stores it for Execute to use.
    /// </summary>
    internal class ComboBox_DropDownClosedCommand : Abstract_GuiCommand
    {
        /// <summary>
        /// 所屬資料表
        /// </summary>
        protected internal DataGrid DataGrid { get; private set; }

        /// <summary>
        /// 下拉選單關閉指令
        /// </summary>
        public ComboBox_DropDownClosedCommand(ViewModel viewModel) : base(viewModel)
        {
        }
        /// <summary>
        /// 執行動作
        /// </summary>
        public override void Execute(object parameter)
        {
            // A parameter that is not a DataGrid and any exception from the commit or the click
            // are both swallowed, so the command fails silently. The flag read here is written by
            // the mouse-over command when the pointer leaves an open drop-down.
            try
            {
                // 檢查
                if (!CanExecute(parameter))
                    // 拋出例外狀況
                    throw new Exception();
                // 具執行行爲：編輯完成
                DataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                // 不需要執行校正
                if (!ViewModel.ConfirmDataGridCell)
                    // 推送一個滑鼠左點擊資料
                    VirtualMouse.LeftClick();
            }
            catch
            {
                // 不需要額外處置
            }
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // 型別定義
            DataGrid = parameter as DataGrid;

            // 回應狀態
            return DataGrid != null;
        }
    }
}
