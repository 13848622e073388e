/*
 * Removes the mute section on the current grid row, keeps at least one section in the project, and
 * then restores the current cell.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class RemoveMuteCommand : AbstratSectionCommand
    {
        #region Constructors and Destructors

        public RemoveMuteCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.RemoveMute)
        {
        }

        #endregion

        #region Methods

        protected override void RunExecute()
        {
            int column = DataGrid.CurrentCell.Column.DisplayIndex;
            // The row to remove comes from the section's own Index, not from the grid position.
            int row = ((NY2Section) DataGrid.CurrentCell.Item).Index;

            DataGrid.SelectedCells.Clear();
            DataGrid.CancelEdit();

            ViewModel.QToneProject.RemoveMuteSection(row);

            // If the last section was removed, a new one is added at 0 with PlayTempo.F117, so the
            // list is never left empty.
            if (ViewModel.QToneProject.MuteSection.Items.Count < 1) {
                ViewModel.QToneProject.AddMuteSection(0, PlayTempo.F117);
            }

            // Clamps to the new last row; for example, removing row 4 of 5 leaves 4 items and
            // focus goes to row 3.
            if (row >= ViewModel.QToneProject.MuteSection.Items.Count) {
                row = ViewModel.QToneProject.MuteSection.Items.Count - 1;
            }

            // Queued at Background priority, so the cell is set only after higher-priority
            // dispatcher work has run.
            DataGrid.Dispatcher.BeginInvoke(
                new System.Action(
                    () =>
                    {
                        DataGrid.CancelEdit();
                        GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
                    }),
                DispatcherPriority.Background);
        }

        protected override bool RunCanExecute()
        {
            return DataGrid.CurrentCell.Column != null && !(ViewModel.QToneProject.MuteSection.Items.Count < 1);
        }

        #endregion
    }
}
