/*
 * Removes the whole sentence that holds the current cell and moves focus to the row just before
 * where that sentence began.
 */
#region

using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class RemoveSentenceCommand : AbstractSentenceCommand
    {
        #region Constructors and Destructors

        public RemoveSentenceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.RemoveSentence)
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

            if (!IsMode_1nd) {
                // Sentence 0 starts at row 0, so no scan is needed. The Sentences branch below
                // follows the same rule.
                if (step.SentenceNO == 0) {
                    row = 0;
                }
                else {
                    // Scans back for the end step of an earlier sentence; the row after it is the
                    // first row of the current sentence. For example, an end step at 4 gives 5.
                    for (int i = row; i >= 0; i--) {
                        NY2Step s = ViewModel.QToneProject.Sentences_Page2[StepTable.TableType][i];
                        if (s.IsEndStep && s.SentenceNO != step.SentenceNO) {
                            row = s.StepIndex + 1;
                            break;
                        }
                    }
                }

                ViewModel.QToneProject.RemoveSentence_Page2(StepTable.TableType, step.SentenceNO);
            }
            else {
                if (step.SentenceNO == 0) {
                    row = 0;
                }
                else {
                    // Same scan as above, over the Sentences entry.
                    for (int i = row; i >= 0; i--) {
                        NY2Step s = ViewModel.QToneProject.Sentences[StepTable.TableType][i];
                        if (s.IsEndStep && s.SentenceNO != step.SentenceNO) {
                            row = s.StepIndex + 1;
                            break;
                        }
                    }
                }

                ViewModel.QToneProject.RemoveSentence(StepTable.TableType, step.SentenceNO);
            }

            // Steps back one row to the end of the previous sentence, so 5 becomes 4. For sentence
            // 0, the result -1 is clamped to 0.
            row--;

            if (row < 0) {
                row = 0;
            }

            if (DataGrid.Items.Count >= 0) {
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
            }
        }

        protected override bool RunCanExecute()
        {
            // Needs at least two rows, a current column that is not star-sized, and at least two
            // sentences, so the last sentence cannot be removed.
            if (StepTable.Count - 1 >= 1) {
                if (DataGrid.CurrentCell.Column != null) {
                    if (DataGrid.CurrentCell.Column.Width.UnitType != DataGridLengthUnitType.Star) {
                        return IsMode_1nd
                            ? ViewModel.QToneProject.Sentences[StepTable.TableType].SentenceCount - 1 >= 1
                            : ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].SentenceCount - 1 >= 1;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
