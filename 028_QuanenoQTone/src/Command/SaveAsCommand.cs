/*
 * Asks for a new project file location, then saves there by setting the project path and handing
 * over to SaveCommand. The parameter must be an object array holding the Window and the
 * QToneProject. Saving is refused while any voice or MIDI section is still encoding. File drops
 * are disabled while the dialog is open and turned back on when it is cancelled, the target is
 * refused or the save finishes.
 */
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.QTone.Command {
    // ReSharper disable once InconsistentNaming
    internal class SaveAsCommand : ICommands {
        protected ViewModel ViewModel { get; }

        internal SaveAsCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }

        public override void Execute(object parameter) {
            if (!(parameter is object[] parameters)) return;
            // The project to save comes from the parameter, but the encoding checks below read the
            // view model's project.
            if (!(parameters[1] is QToneProject qTone)) return;
            if (!(parameters[0] is Window window)) return;

            var encodingVoiceSections = ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.IsEncodeing);
            // Only the first encoding section is reported, with warning W0101 showing its label
            // and file name, and the save is then abandoned.
            foreach (var voiceSection in encodingVoiceSections) {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0101,
                    new object[] { voiceSection.Label, Path.GetFileName(voiceSection.Path.Value) });
                return;
            }

            var encodingMidiSections = ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.IsEncodeing);
            foreach (var voiceSection in encodingMidiSections) {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0101,
                    new object[] { voiceSection.Label, Path.GetFileName(voiceSection.Path.Value) });
                return;
            }

            ViewModel.AllowDrop = false;
            var invokeSaveDialog = Settings.SaveProjectDialog(ViewModel.XmlLanguageDataProvider);
            // An unsaved project with an empty path proposes the default project name; otherwise
            // the current file name is suggested.
            invokeSaveDialog.FileName = ViewModel.ProjectStatus.ProjectPath == string.Empty ? 
                                        ViewModel.ProjectStatus.DefaultProjectName : 
                                        Path.GetFileName(ViewModel.ProjectStatus.ProjectPath);

            // The initial folder is the current project's folder, or else the folder of the first
            // history entry, or else the dialog's own default.
            if (!string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath)) {
                // ReSharper disable once AssignNullToNotNullAttribute
                invokeSaveDialog.InitialDirectory = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
            } else if (ViewModel.HistoryFile.HistoryProject.Count > 0) {
                // ReSharper disable once AssignNullToNotNullAttribute
                invokeSaveDialog.InitialDirectory = Path.GetDirectoryName(ViewModel.HistoryFile.HistoryProject[0].Title);
            }

            if (invokeSaveDialog.Invoke() != System.Windows.Forms.DialogResult.OK) {
                ViewModel.AllowDrop = true;
                return;
            }
            
            // A target with protected access rules is refused with E0057 unless the user is an
            // administrator.
            if (SystemInfo.AreAccessRulesProtected(invokeSaveDialog.InvokeDialog.FileName) && !SystemInfo.IsUserAdministrator) {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E0057, invokeSaveDialog.InvokeDialog.FileName);
                ViewModel.AllowDrop = true;
                return;
            }

            // The path must be set before SaveCommand runs, because SaveCommand writes to
            // ProjectPath and only falls back to Save As when that path is empty.
            ViewModel.ProjectStatus.ProjectPath = invokeSaveDialog.InvokeDialog.FileName;

            // The original parameter array is passed through, so SaveCommand sees the same Window
            // and project; SaveCommand also sets AllowDrop itself.
            new SaveCommand(ViewModel).Execute(parameter);
            ViewModel.AllowDrop = true;
        }
    }
}
