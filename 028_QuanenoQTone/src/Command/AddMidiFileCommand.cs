/*
 * Lets the user pick a MIDI file for one MIDI section of the grid. When that section is the last
 * row, it appends an empty section after it so another file can be added. The parameter is an
 * object array holding the DataGrid and an int row tag, and CanExecute and Execute validate it the
 * same way. CanExecute also disables the command while the section is encoding. Execute reuses
 * AddMidiCommand for the append.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal class AddMidiFileCommand : AbstractCommand {
        public AddMidiFileCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AddMidiFile) { }
        public override void Execute(object parameter) {
            try {
                // The argument shape is checked here again rather than by calling CanExecute, and
                // a missing or non-int tag simply returns.
                if (!(parameter is object[] arguments) || arguments.Length < 2 || arguments[1].GetType() != typeof(int)) return;
                var tag = (int)arguments[1];
                if (!(arguments[0] is DataGrid dataGrid) || ViewModel.QToneProject == null) return;
                // A tag outside the item range throws and lands in the catch, which shows the
                // exception message.
                if (!(ViewModel.QToneProject.MidiSection.Items[tag] is NY2MidiSection section)) return;
                var open = Settings.MidiFileDialog(ViewModel.XmlLanguageDataProvider);
                // The dialog opens on the section's current file. A section with no path uses the
                // project's initial directory instead.
                if (!string.IsNullOrEmpty(section.Path.Value)) {
                    open.InitialDirectory = Path.GetDirectoryName(section.Path.Value);
                    open.FileName = Path.GetFileName(section.Path.Value);
                } else
                    ViewModel.ProjectStatus.InitializationDirectory(open);

                if (open.Invoke() != System.Windows.Forms.DialogResult.OK) return;
                // If the chosen file does not exist, E0002 is shown with only the file name and
                // the section is left unchanged.
                if (!File.Exists(open.InvokeDialog.FileName))
                    MessageBoxFactory.MessageBoxShow(ErrorCode.E0002, Path.GetFileName(open.InvokeDialog.FileName));
                else {
                    Mouse.OverrideCursor = Cursors.Wait;
                    section.IsVirtualPath = false;
                    section.Path.Value = open.InvokeDialog.FileName;
                    var addMidi = new AddMidiCommand(ViewModel);
                    // The append only happens when the tag is the last index, for example tag 2
                    // with 3 items, and the new path was stored.
                    if (ViewModel.QToneProject.MidiSection.Items.Count == tag + 1 && section.Path.Value == open.InvokeDialog.FileName && addMidi.CanExecute(dataGrid)) {
                        addMidi.Execute(dataGrid);
                    }
                    // The wait cursor is cleared here and again in the catch, so an exception does
                    // not leave it showing.
                    Mouse.OverrideCursor = null;
                }
            } catch (Exception ex) {
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
            }
        }

        public override bool CanExecute(object parameter) {
            try {
                if (!VerifyValue(parameter)) {
                    return SetEnabled(false);
                }
                if (!(parameter is object[] arguments) || arguments.Length < 2 || arguments[1].GetType() != typeof(int)) {
                    return SetEnabled(false);
                }
                var tag = (int)arguments[1];
                if (!(arguments[0] is DataGrid) || ViewModel.QToneProject == null) {
                    return SetEnabled(false);
                }
                if (!(ViewModel.QToneProject.MidiSection.Items[tag] is NY2MidiSection section)) {
                    return SetEnabled(false);
                }
                // The command is enabled only while the chosen section is not encoding.
                return SetEnabled(!section.IsEncodeing);
            }
            catch {
                return SetEnabled(false);
            }
        }
    }
}
