/*
 * Appends one voice section and moves the DataGrid's current cell to the new last row. Execute
 * first calls CanExecute, which binds the DataGrid from the parameter and asks the settings
 * whether a voice may be added. A refusal throws, and the empty catch swallows it along with any
 * other error. The new section reuses the encoding factor of the current last voice section, or
 * Normal when the list is empty or the last item is not an NY2VoiceSection.
 */
using System;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Voice 新增命令
    /// </summary>
    class AddVoiceCommand : AbstractCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public AddVoiceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddVoice)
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
                // No section is added while the view model is building.
                if (ViewModel.Building) return;
                // 取消資料項目編輯模式
                DataGrid.CancelEdit();
                // The column to restore, defaulting to 1 when no cell is current.
                var column = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
                if (ViewModel.QToneProject.VoiceSection.Items.Count != 0)
                {
                    var section = ViewModel.QToneProject.VoiceSection.Items[ViewModel.QToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                    ViewModel.QToneProject.AddVoiceSection(section?.Factor.Value ?? VoiceEncodingFactor.Normal);
                }
                else
                {
                    ViewModel.QToneProject.AddVoiceSection(VoiceEncodingFactor.Normal);
                }
                // The target row is the new last item; for example, 4 sections after the add give
                // row 3.
                var index = ViewModel.QToneProject.VoiceSection.Items.Count - 1;
                if (index > ViewModel.QToneProject.VoiceSection.Items.Count)
                    index = ViewModel.QToneProject.VoiceSection.Items.Count - 1;
                // Background priority defers the focus change until the dispatcher has processed
                // higher-priority work for the new row.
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
                // 取得資料項目集合
                DataGrid = parameter as DataGrid;
                // 檢查資料項目集合是否失敗
                if (DataGrid == null) return SetEnabled(false);
                // 檢查是否允許執行命令
                if (!ViewModel.Setting.CanExecute_Add_Voice_Command(ViewModel.QToneProject)) return SetEnabled(false);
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
