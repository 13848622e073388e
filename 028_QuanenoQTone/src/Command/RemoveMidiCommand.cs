/*
 * Removes the MIDI section on the DataGrid's current row and refocuses a nearby cell.
 * RunCanExecute requires a current column, at least one section, and a current section that is not
 * encoding. Those conditions are what let RunExecute read Column and cast the row without further
 * checks.
 */
using System;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// MIDI 移除命令
    /// </summary>
    class RemoveMidiCommand : AbstratSectionCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public RemoveMidiCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.RemoveMidi)
        {
        }
        
        /// <summary>
        /// 執行命令
        /// </summary>
        protected override void RunExecute()
        {
            var column = DataGrid.CurrentCell.Column.DisplayIndex;
            var i = ((NY2Section)DataGrid.CurrentCell.Item).Index;
            DataGrid.SelectedCells.Clear();
            DataGrid.CancelEdit();
            ViewModel.QToneProject.RemoveMidiSection(i);
            // When the only section is removed, an empty F117 section is added so the list keeps
            // at least one item.
            if(ViewModel.QToneProject.MidiSection.Items.Count < 1)
                ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
            // Keeps the focus row in range: removing index 3 of 4 leaves 3 items, so focus moves
            // to 2. Removing the only section leaves index 0 on the re-added one.
            if (i >= ViewModel.QToneProject.MidiSection.Items.Count)
                i = ViewModel.QToneProject.MidiSection.Items.Count - 1;
            DataGrid.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                DataGrid.CancelEdit();
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, i, column);
            }));
        }
        
        /// <summary>
        /// 查詢命令是否允許
        /// </summary>
        /// <returns>true：允許，false：不允許</returns>
        protected override bool RunCanExecute()
        {
            // 檢查資料項目是否失敗
            if (DataGrid.CurrentCell.Column == null || ViewModel.QToneProject.MidiSection.Items.Count < 1) return false;
            // 取得修改項目
            var sectionIndex = ((NY2Section) DataGrid.CurrentCell.Item).Index;
            // 檢查是否正在進行編碼
            if (ViewModel.QToneProject.MidiSection.Items[sectionIndex].IsEncodeing)
                return false;
            // 相符條件
            return true;
        }
    }
}
