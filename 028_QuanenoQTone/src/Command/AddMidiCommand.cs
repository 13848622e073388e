/*
 * Appends a new MIDI section to the project and moves the grid's current cell onto it. CanExecute
 * takes the DataGrid itself as the parameter, caches it, and asks the settings whether the project
 * allows an add. Execute runs that check again before it changes anything.
 */
using System;
using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal class AddMidiCommand : AbstractCommand {
        public AddMidiCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AddMidi) { }
        public override void Execute(object parameter) {
            try {
                if (!CanExecute(parameter)) throw new Exception();
                // While the view model is building, the command returns after the check without
                // adding anything.
                if (ViewModel.Building) return;
                DataGrid.CancelEdit();
                // The current column's display index is kept so the cursor stays in the same
                // column on the new row; with no current column it falls back to 1.
                var tagNum = DataGrid.CurrentCell.Column?.DisplayIndex ?? 1;
                // The new section takes the tempo of the last existing one. F117 is used when the
                // list is empty or the last item is not an NY2MidiSection.
                if (ViewModel.QToneProject.MidiSection.Items.Count != 0)
                    ViewModel.QToneProject.AddMidiSection((ViewModel.QToneProject.MidiSection.Items[ViewModel.QToneProject.MidiSection.Items.Count - 1] as NY2MidiSection)?.PlayTempo.Value ?? PlayTempo.F117);
                else
                    ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);

                // The new section is appended at the end, so its row index is Count - 1.
                var toneIndex = ViewModel.QToneProject.MidiSection.Items.Count - 1;
                if (toneIndex > ViewModel.QToneProject.MidiSection.Items.Count)
                    toneIndex = ViewModel.QToneProject.MidiSection.Items.Count - 1;
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, toneIndex, tagNum);
            } catch { }
        }

        public override bool CanExecute(object parameter) {
            try {
                if (!VerifyValue(parameter)) {
                    return SetEnabled(false);
                }
                DataGrid = parameter as DataGrid;
                if (DataGrid == null) {
                    return SetEnabled(false);
                }
                return SetEnabled(ViewModel.Setting.CanExecute_Add_Midi_Command(ViewModel.QToneProject));
            } catch {
                return SetEnabled(false);
            }
        }
    }
}
