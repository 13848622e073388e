/*
 * Removes the step under the current cell and moves focus to the nearest remaining row in the same
 * column.
 */
#region

using System;
using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class RemoveStepCommand : AbstractSentenceCommand
    {
        #region Constructors and Destructors

        public RemoveStepCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.RemoveStep)
        {
        }

        #endregion

        #region Methods

        protected override void RunExecute()
        {
            // The step's StepIndex serves both as the removal index and as the grid row.
            int row = ((NY2Step) DataGrid.CurrentCell.Item).StepIndex;
            int column = DataGrid.CurrentCell.Column.DisplayIndex;

            DataGrid.SelectedCells.Clear();

            if (!IsMode_1nd) {
                ViewModel.QToneProject.RemoveStep_Page2(StepTable.TableType, row);
            }
            else {
                ViewModel.QToneProject.RemoveStep(StepTable.TableType, row);
            }

            // Clamps to the new last row; for example, removing row 4 of 5 leaves 4 rows and focus
            // lands on row 3.
            if (row >= StepTable.Count) {
                row = StepTable.Count - 1;
            }

            GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
        }

        protected override bool RunCanExecute()
        {
            // At least two steps must exist, and the current column must be present and not
            // star-sized, so a table never loses its last step.
            if (StepTable.Count > 1) {
                if (DataGrid.CurrentCell.Column != null) {
                    return DataGrid.CurrentCell.Column.Width.UnitType != DataGridLengthUnitType.Star;
                }
            }

            return false;
        }

        #endregion
    }
}
