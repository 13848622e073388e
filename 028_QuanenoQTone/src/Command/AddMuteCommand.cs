/*
 * Appends one mute section to the project and then moves the DataGrid's current cell to it.
 * Execute first runs CanExecute, which binds the DataGrid from the parameter and asks the settings
 * whether a mute may be added. A refusal throws, and the empty catch swallows it along with any
 * other failure. The new section gets value 0 and copies the tempo of the current last mute
 * section, falling back to F117 when the list is empty or the last item is not an NY2MuteSection.
 */
using System;
using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Mute 新增命令
    /// </summary>
    class AddMuteCommand : AbstractCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public AddMuteCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddMute)
        {
        }
        
        /// <summary>
        /// 執行命令
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        public override void Execute(object parameter)
        {
            try
            {
                // 查詢命令執行是否允許
                if (!CanExecute(parameter)) throw new Exception();
                // Nothing is added while the view model is building.
                if (ViewModel.Building) return;
                // 取消資料項目編輯模式
                DataGrid.CancelEdit();
                // Keeps the current column, or column 1 when no cell is current, so focus returns
                // to the same column on the new row.
                var column = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
                if (ViewModel.QToneProject.MuteSection.Items.Count != 0)
                {
                    var section = ViewModel.QToneProject.MuteSection.Items[ViewModel.QToneProject.MuteSection.Items.Count - 1] as NY2MuteSection;
                    ViewModel.QToneProject.AddMuteSection(0, section?.PlayTempo.Value ?? PlayTempo.F117);
                }
                else
                {
                    ViewModel.QToneProject.AddMuteSection(0, PlayTempo.F117);
                }
                // The target row is the new last item; for example, 4 sections after the add give
                // row 3.
                var index = ViewModel.QToneProject.MuteSection.Items.Count - 1;
                if (index >= ViewModel.QToneProject.MuteSection.Items.Count)
                    index = ViewModel.QToneProject.MuteSection.Items.Count - 1;
                // Queued at Background priority, so the cell change runs after the dispatcher has
                // handled higher-priority work for the new row.
                DataGrid.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    DataGrid.CancelEdit();
                    GuiFactory.ChangeDataGridCurrentCell(DataGrid, index, column);
                }));
            }
            catch
            {// 例外狀況
            }
        }
        
        /// <summary>
        /// 查詢命令執行是否允許
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        /// <returns>true：允許，false：不允許</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // 檢查傳遞參數是否失敗
                if (!VerifyValue(parameter)) return SetEnabled(false);
                // 取得資料網格項目集合
                DataGrid = parameter as DataGrid;
                // 檢查資料網格項目集合是否失敗
                if (DataGrid == null) return SetEnabled(false);
                // 檢查是否允許執行命令
                if (!ViewModel.Setting.CanExecute_Add_Mute_Command(ViewModel.QToneProject)) return SetEnabled(false);
                // 相符條件
                return SetEnabled(true);
            }
            catch
            {// 例外狀況
                return SetEnabled(false);
            }
        }
    }
}
