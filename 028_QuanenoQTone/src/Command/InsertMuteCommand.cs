/*
 * Inserts a mute section at the row of the DataGrid's current cell and then refocuses that row and
 * column. The base AbstratSectionCommand supplies DataGrid and drives RunExecute and
 * RunCanExecute. Enabling depends only on the settings check for the project and grid.
 */
using System;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Mute 插入命令
    /// </summary>
    class InsertMuteCommand : AbstratSectionCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public InsertMuteCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertMute)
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
            // Pending cell edits are committed first, and the cancel then leaves edit mode before
            // the insert.
            DataGrid.CommitEdit();
            DataGrid.CancelEdit();
            var section = sec as NY2MuteSection;
            // The new mute gets value 0 and the current section's tempo, or F117 when the row is
            // not a mute section.
            ViewModel.QToneProject.InsertMuteSection(index, 0, section?.PlayTempo.Value ?? PlayTempo.F117);
            // Clamps the focus row into range; for example, index 5 with 5 items becomes 4.
            if (index >= ViewModel.QToneProject.MuteSection.Items.Count)
                index = ViewModel.QToneProject.MuteSection.Items.Count - 1;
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
            return SetEnabled(ViewModel.Setting.CanExecute_Insert_Mute_Command(ViewModel.QToneProject, DataGrid));
        }
    }
}
