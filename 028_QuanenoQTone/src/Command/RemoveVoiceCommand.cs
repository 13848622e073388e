/*
 * Removes the voice section under the data grid's current cell, adding a default section when the
 * list would otherwise be empty. It then moves the current cell back to the same column at the
 * nearest remaining row.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class RemoveVoiceCommand : AbstratSectionCommand
    {
        #region ctor/dtor

        public RemoveVoiceCommand(ViewModel viewModel)
            : base(viewModel, Core.MenuItemType.RemoveVoice)
        {
        }

        #endregion ctor/dtor

        #region method

        protected override void RunExecute()
        {
            int column = DataGrid.CurrentCell.Column.DisplayIndex;
            var index = ((QTone.Core.NY2Section)DataGrid.CurrentCell.Item).Index;

            //先取消current cell 避免change index之後index跑掉
            DataGrid.SelectedCells.Clear();
            DataGrid.CancelEdit();

            ViewModel.QToneProject.RemoveVoiceSection(index);

            if (ViewModel.QToneProject.VoiceSection.Items.Count < 1)
            {
                ViewModel.QToneProject.AddVoiceSection(Quaneno.Core.VoiceEncodingFactor.F0_Q6);
            }

            // Clamps to the new last row. For example, removing the last of three rows (index 2)
            // leaves 2 items and selects index 1; removing the only section leaves the added
            // default at index 0.
            if (index >= ViewModel.QToneProject.VoiceSection.Items.Count)
            {
                index = ViewModel.QToneProject.VoiceSection.Items.Count - 1;
            }

            // Deferred at Background priority so the grid can apply the collection change before
            // the current cell is set.
            DataGrid.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                DataGrid.CancelEdit();
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, index, column);
            }), DispatcherPriority.Background);
        }

        protected override bool RunCanExecute()
        {
            if (DataGrid.CurrentCell.Column == null || ViewModel.QToneProject.VoiceSection.Items.Count < 1)
            {
                return false;
            }

            var index = ((QTone.Core.NY2Section)DataGrid.CurrentCell.Item).Index;
            // Removal is disabled while the selected section is still encoding; the section's
            // Index is used directly as its position in Items.
            return !ViewModel.QToneProject.VoiceSection.Items[index].IsEncodeing;
        }

        #endregion method
    }
}
