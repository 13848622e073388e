/*
 * Inserts a voice section at the row of the DataGrid's current cell, then refocuses that row and
 * column. The base AbstratSectionCommand supplies DataGrid and calls RunExecute and RunCanExecute.
 * Enabling is decided entirely by the settings check for the current project and grid.
 */
using System;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Voice 插入命令
    /// </summary>
    class InsertVoiceCommand : AbstratSectionCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public InsertVoiceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertVoice)
        {
        }

        /// <summary>
        /// 執行命令
        /// </summary>
        protected override void RunExecute()
        {
            var column = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
            // Returns without any change when the current row is not an NY2Section.
            if (!(DataGrid.CurrentCell.Item is NY2Section sec)) return;
            int index = sec.Index;
            DataGrid.SelectedCells.Clear();
            // Pending cell edits are committed before the list changes, and the following cancel
            // leaves edit mode.
            DataGrid.CommitEdit();
            DataGrid.CancelEdit();
            var section = sec as NY2VoiceSection;
            // The current section's encoding factor is reused, or Normal when the current row is
            // not a voice section.
            ViewModel.QToneProject.InsertVoiceSection(index, section?.Factor.Value ?? VoiceEncodingFactor.Normal);
            // Clamps the focus row to the last index; for example, index 5 with 5 items becomes 4.
            if (index >= ViewModel.QToneProject.VoiceSection.Items.Count)
                index = ViewModel.QToneProject.VoiceSection.Items.Count - 1;
            DataGrid.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                DataGrid.CancelEdit();
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, index, column);
            }));
        }
        
        /// <summary>
        /// 查詢命令是否允許
        /// </summary>
        /// <returns>true：允許，false：不允許</returns>
        protected override bool RunCanExecute()
        {
            return SetEnabled(ViewModel.Setting.CanExecute_Insert_Voice_Command(ViewModel.QToneProject, DataGrid));
        }
    }
}
