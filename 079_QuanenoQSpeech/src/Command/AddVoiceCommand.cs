using System;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Voice 新增命令: appends a voice section to the grid's list, with the encoding factor of the
    /// last section (the project's default factor when there is none), and moves the current cell
    /// to it.
    /// </summary>
    internal class AddVoiceCommand : AbstractCommand
    {
        public AddVoiceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddVoice)
        {
        }

        public override void Execute(object parameter)
        {
            // Errors are ignored without a message, including a refused CanExecute.
            try
            {
                if (!CanExecute(parameter)) throw new Exception();
                // No rows are added while the project is building.
                if (ViewModel.Building) return;
                DataGrid.CancelEdit();
                // Keeps the focused column, or column 1 when no cell has focus.
                var column = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
                var sections = ViewModel.QSpeechProject.VoiceSection.Items;
                ViewModel.QSpeechProject.AddVoiceSection(sections.Count != 0 ? sections[sections.Count - 1].Factor.Value : ViewModel.QSpeechProject.DefaultFactor);
                var index = sections.Count - 1;
                // Background priority lets the grid make the new row before the focus is set.
                DataGrid.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    DataGrid.CancelEdit();
                    GuiFactory.ChangeDataGridCurrentCell(DataGrid, index, column);
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The parameter is the voice grid; enabled while one more section fits the maximum.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (!VerifyValue(parameter)) return SetEnabled(false);
                DataGrid = parameter as DataGrid;
                if (DataGrid == null) return SetEnabled(false);
                return SetEnabled(ViewModel.QSpeechProject.VoiceSection.Items.Count + 1 <= ViewModel.QSpeechProject.VoiceSection.Max);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
