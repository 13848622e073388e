/*
 * Removes the voice section under the current cell, then re-selects the same row index and column.
 * The index is clamped to the last section when the removed row was the last one.
 */
using System.Windows;
using System.Windows.Threading;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class RemoveVoiceCommand : AbstratSectionCommand
    {
        public RemoveVoiceCommand(ViewModel viewModel) : base(viewModel, MenuItemType.RemoveVoice)
        {
        }

        protected override void RunExecute()
        {
            var column = this.DataGrid.CurrentCell.Column.DisplayIndex;
            var index = ((NY3Section) this.DataGrid.CurrentCell.Item).Index;
            this.DataGrid.SelectedCells.Clear();
            this.DataGrid.CancelEdit();

            this.ViewModel.QSpeechProject.RemoveVoiceSection(index);

            if (index >= this.ViewModel.QSpeechProject.VoiceSection.Items.Count)
            {
                index = this.ViewModel.QSpeechProject.VoiceSection.Items.Count - 1;
            }

            // The current cell is restored at background priority, after the grid has handled the
            // removal. For example, removing index 4 of 5 leaves 4 items, so index 3 is selected.
            this.DataGrid.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.DataGrid.CancelEdit();
                GuiFactory.ChangeDataGridCurrentCell(this.DataGrid, index, column);
            }), DispatcherPriority.Background);
        }

        protected override bool RunCanExecute()
        {
            // At least one section is kept. Removal needs two or more sections, a current column,
            // and the selected section not being encoded.
            if (this.DataGrid.CurrentCell.Column == null || this.ViewModel.QSpeechProject.VoiceSection.Items.Count < 2)
            {
                return false;
            }

            var index = ((NY3Section) this.DataGrid.CurrentCell.Item).Index;
            return !this.ViewModel.QSpeechProject.VoiceSection.Items[index].IsEncodeing;
        }
    }
}
