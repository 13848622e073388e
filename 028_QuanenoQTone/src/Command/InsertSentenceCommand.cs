/*
 * Inserts a new sentence in front of the sentence that holds the current cell, using the
 * RunExecute and RunCanExecute hooks of the sentence-command base, which has already found
 * DataGrid. Focus then moves to the first row of that sentence, in the same column.
 */
#region

using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class InsertSentenceCommand : AbstractSentenceCommand
    {
        #region Constructors and Destructors

        public InsertSentenceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertSentence)
        {
        }

        #endregion

        #region Methods

        protected override void RunExecute()
        {
            // The current cell's item is the step the insertion is based on, and its StepIndex
            // serves as the grid row.
            NY2Step step = (NY2Step) DataGrid.CurrentCell.Item;
            int row = step.StepIndex;
            int column = DataGrid.CurrentCell.Column.DisplayIndex;

            DataGrid.SelectedCells.Clear();

            // For sentence 0, the new sentence goes at step 0 with sentence number 0.
            if (step.SentenceNO == 0) {
                if (!IsMode_1nd) {
                    ViewModel.QToneProject.InsertStep_Page2(StepTable.TableType, 0, null, 0, 0, true);
                }
                else {
                    ViewModel.QToneProject.InsertStep(StepTable.TableType, 0, null, 0, 0, true);
                }
            }
            else {
                // Walks up to the step whose SentenceIndex is 0, which is the sentence's first
                // step. From StepIndex 7 with SentenceIndex 2, the walk visits rows 6 and 5 and
                // stops at 5.
                while (step.SentenceIndex != 0) {
                    row--;
                    step = ((NY2StepTable) DataGrid.ItemsSource)[row];
                }

                // The final argument is true here, while InsertStepCommand passes false.
                if (!IsMode_1nd) {
                    ViewModel.QToneProject.InsertStep_Page2(StepTable.TableType, step.StepIndex, null, step.SentenceNO, 0, true);
                }
                else {
                    ViewModel.QToneProject.InsertStep(StepTable.TableType, step.StepIndex, null, step.SentenceNO, 0, true);
                }
            }

            GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
        }

        protected override bool RunCanExecute()
        {
            // Disabled when there is no current column or the current column is star-sized.
            // Otherwise both the step limit and the sentence limit must leave room for one more.
            if (DataGrid.CurrentCell.Column != null) {
                if (DataGrid.CurrentCell.Column.Width.UnitType != DataGridLengthUnitType.Star) {
                    return IsMode_1nd
                        ? (StepTable.Count + 1 <=
                           ViewModel.QToneProject.Sentences[((NY2StepTable) DataGrid.ItemsSource).TableType].MaxStepCount) &&
                          !(ViewModel.QToneProject.Sentences[StepTable.TableType].SentenceCount + 1 >
                            ViewModel.QToneProject.Sentences[StepTable.TableType].MaxSentenceCount)
                        : (StepTable.Count + 1 <=
                           ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].MaxStepCount) &&
                          !(ViewModel.QToneProject.Sentences_Page2[((NY2StepTable) DataGrid.ItemsSource).TableType].
                              SentenceCount + 1 >
                            ViewModel.QToneProject.Sentences_Page2[((NY2StepTable) DataGrid.ItemsSource).TableType].
                                MaxSentenceCount);
                }
            }

            return false;
        }

        #endregion
    }
}
