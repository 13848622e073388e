/*
 * Inserts a new step into the current sentence table at the selected row. IsMode_1nd chooses
 * between the page-one and page-two sentence sets. Afterwards the grid's current cell goes back to
 * the same row index and column, and the changed range is reported to the project.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class InsertStepCommand : AbstractSentenceCommand
    {
        public InsertStepCommand(ViewModel viewModel) : base(viewModel, MenuItemType.InsertStep)
        {
        }

        protected override void RunExecute()
        {
            // The row index and column are read before the insert and before the selection is
            // cleared, so the cursor can be put back at the same position afterwards.
            var nowItem = (NY3Step) this.DataGrid.CurrentCell.Item;
            var nowIndex = nowItem.StepIndex;
            var nowColumn = this.DataGrid.CurrentCell.Column.DisplayIndex;
            this.DataGrid.SelectedCells.Clear();

            if (!this.IsMode_1nd)
            {
                this.ViewModel.QSpeechProject.InsertStep_Page2(this.StepTable.TableType, nowItem.StepIndex, null, nowItem.SentenceNO, nowItem.SentenceIndex, false);
            }
            else
            {
                this.ViewModel.QSpeechProject.InsertStep(this.StepTable.TableType, nowItem.StepIndex, null, nowItem.SentenceNO, nowItem.SentenceIndex, false);
            }

            GuiFactory.ChangeDataGridCurrentCell(this.DataGrid, nowIndex, nowColumn);
            QSpeechProjectFactory.ChangedRange(this.ViewModel.QSpeechProject);
        }

        /// <summary>
        /// The command is disabled when no column is current or the current column is star-sized.
        /// It is also disabled when one more step would exceed the table's MaxStepCount. For
        /// example, Count 9 with MaxStepCount 10 allows the insert, but Count 10 does not.
        /// </summary>
        protected override bool RunCanExecute()
        {
            if (this.DataGrid.CurrentCell.Column == null || this.DataGrid.CurrentCell.Column.Width.UnitType == DataGridLengthUnitType.Star)
            {
                return false;
            }

            return this.IsMode_1nd ? this.StepTable.Count + 1 <= this.ViewModel.QSpeechProject.Sentences[this.StepTable.TableType].MaxStepCount : this.StepTable.Count + 1 <= this.ViewModel.QSpeechProject.Sentences_Page2[this.StepTable.TableType].MaxStepCount;
        }
    }
}
