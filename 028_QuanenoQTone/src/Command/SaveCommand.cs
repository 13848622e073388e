/*
 * Writes the project to its current path, or hands over to SaveAsCommand when there is no path
 * yet. After a write that leaves a file on disk, it rebuilds the in-memory temporary copy of the
 * project from a fresh serialization and records the path in the history. File drops are disabled
 * during the whole operation and turned back on at each exit. The catch reports E0017 for any
 * exception.
 */
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Windows;

namespace Quaneno.QTone.Command {
    // ReSharper disable once InconsistentNaming
    internal class SaveCommand : ICommands {
        protected ViewModel ViewModel { get; }
        internal SaveCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }
        
        public override void Execute(object parameter) {
            try {
                ViewModel.AllowDrop = false;
                if (!(parameter is object[] parameters)) {
                    ViewModel.AllowDrop = true;
                    return;
                }

                // The array must hold the Window at index 0 and the project at index 1.
                if (!(parameters[1] is QToneProject qTone) || !(parameters[0] is Window window)) {
                    ViewModel.AllowDrop = true;
                    return;
                }

                GuiFactory.CancelUiEdit(window);

                var encodingVoiceSections = ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.IsEncodeing);
                // Only the first encoding voice section is reported with W0101 before the save is
                // abandoned, and MIDI sections are then checked the same way.
                foreach (var voiceSection in encodingVoiceSections) {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101,
                        new object[] { voiceSection.Label, Path.GetFileName(voiceSection.Path.Value) });
                    ViewModel.AllowDrop = true;
                    return;
                }

                var encodingMidiSections = ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.IsEncodeing);
                foreach (var voiceSection in encodingMidiSections) {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101,
                        new object[] { voiceSection.Label, Path.GetFileName(voiceSection.Path.Value) });
                    ViewModel.AllowDrop = true;
                    return;
                }

                // An empty path means the project was never saved, so the Save As branch runs.
                // Save As then calls this command again with the path set, so the branch does not
                // repeat.
                if (ViewModel.ProjectStatus.ProjectPath != string.Empty) {
                    if (SystemInfo.AreAccessRulesProtected(ViewModel.ProjectStatus.ProjectPath) && !SystemInfo.IsUserAdministrator) {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0057, ViewModel.ProjectStatus.ProjectPath);
                        ViewModel.AllowDrop = true;
                        return;
                    }

                    QToneProjectManager.Write(ViewModel.ProjectStatus.ProjectPath, qTone);
                    // Success is judged only by the file existing afterwards: E0017 if it is
                    // missing, I0001 otherwise.
                    MessageBoxFactory.MessageBoxShow(!File.Exists(ViewModel.ProjectStatus.ProjectPath) ? ErrorCode.E0017 : ErrorCode.I0001);

                    ViewModel.OnlyReSave = false;
                    // The temporary copy is rebuilt by writing the project to a MemoryStream. An
                    // empty stream leaves TempProjectPath unset after DeleTempProject has run.
                    if (File.Exists(ViewModel.ProjectStatus.ProjectPath)) {
                        ViewModel.ProjectStatus.DeleTempProject();
                        MemoryStream stream = new MemoryStream();
                        QToneProjectManager.Write(stream, qTone, false);
                        if (stream.Length > 0) {
                            ViewModel.ProjectStatus.TempProjectPath = stream;
                        }

                        // Only a save that produced a file adds the path to the history.
                        ViewModel.HistoryFile.AddHistoryFile(ViewModel.ProjectStatus.ProjectPath);
                    }
                } else {
                    // SaveAsCommand handles AllowDrop itself, and the assignment below turns drops
                    // back on afterwards.
                    new SaveAsCommand(ViewModel).Execute(parameter);
                }

                ViewModel.AllowDrop = true;
            } catch {
                ViewModel.AllowDrop = true;
                MessageBoxFactory.MessageBoxShow(ErrorCode.E0017);
            }
        }
    }
}
