/*
 * Inserts a step at the current cell's position inside its sentence, reusing the grid that the
 * sentence-command base has already found.
 */
#region

using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class InsertStepCommand : AbstractSentenceCommand
    {
        #region Constructors and Destructors

        public InsertStepCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertStep)
        {
        }

        #endregion

        #region Methods

        protected override void RunExecute()
        {
            NY2Step step = (NY2Step) DataGrid.CurrentCell.Item;
            int row = step.StepIndex;
            int column = DataGrid.CurrentCell.Column.DisplayIndex;

            DataGrid.SelectedCells.Clear();

            // The new step takes the current step's StepIndex, SentenceNO and SentenceIndex. The
            // final false differs from the true that InsertSentenceCommand passes.
            if (!IsMode_1nd) {
                ViewModel.QToneProject.InsertStep_Page2(
                    StepTable.TableType, step.StepIndex, null, step.SentenceNO, step.SentenceIndex, false);
            }
            else {
                ViewModel.QToneProject.InsertStep(
                    StepTable.TableType, step.StepIndex, null, step.SentenceNO, step.SentenceIndex, false);
            }

            // Focus goes back to the row and column the user was on.
            GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
        }

        protected override bool RunCanExecute()
        {
            // A missing or star-sized current column disables the command. Otherwise only the step
            // limit applies; for example, 63 rows under MaxStepCount 64 still allows one more.
            if (DataGrid.CurrentCell.Column != null) {
                if (DataGrid.CurrentCell.Column.Width.UnitType != DataGridLengthUnitType.Star) {
                    return IsMode_1nd
                        ? (StepTable.Count + 1 <= ViewModel.QToneProject.Sentences[StepTable.TableType].MaxStepCount)
                        : (StepTable.Count + 1 <= ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].MaxStepCount);
                }
            }

            return false;
        }

        #endregion
    }
}
