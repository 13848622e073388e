/*
 * Inserts a new voice section before the section in the grid's current cell. It then moves the
 * current cell back to the same position on the same column. The insert is allowed only when a
 * column is current and the project has room for one more section.
 */
using System.Windows.Threading;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    #region InsertVoiceCommand

    internal class InsertVoiceCommand : AbstratSectionCommand
    {
        public InsertVoiceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertVoice)
        {   
        }

        protected override void RunExecute()
        {
	        // This holds the current column's display index, falling back to 1 when no column is
	        // current. It is used to restore the column after the insert.
	        var row = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
	        
            var section = DataGrid.CurrentCell.Item as NY3Section;

            if (section == null)
                return;

            var index = section.Index;

            // Selection is cleared and any pending edit is committed and then closed before the
            // collection changes underneath the grid.
            DataGrid.SelectedCells.Clear();
            DataGrid.CommitEdit();
            DataGrid.CancelEdit();

            ViewModel.QSpeechProject.InsertVoiceSection(index, ViewModel.QSpeechProject.DefaultFactor);

            // The index is clamped to the last row, so the current cell always lands on an
            // existing row.
            if (index >= ViewModel.QSpeechProject.VoiceSection.Items.Count)
                index = ViewModel.QSpeechProject.VoiceSection.Items.Count - 1;

            // The cell change is posted at background priority, so it runs after the grid has
            // regenerated its rows for the new item.
            DataGrid.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    DataGrid.CancelEdit();
                    GuiFactory.ChangeDataGridCurrentCell(DataGrid, index, row);
                }), DispatcherPriority.Background);
        }

        protected override bool RunCanExecute()
        {            
            // For example, with a Max of 10, a project holding 9 sections can take one more (9 + 1
            // <= 10), but one holding 10 cannot.
            return DataGrid.CurrentCell.Column != null  && 
                   (ViewModel.QSpeechProject.VoiceSection.Items.Count + 1) <= ViewModel.QSpeechProject.VoiceSection.Max;
        }
    }

    #endregion
}
