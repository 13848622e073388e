/*
 * Export and import of the voice section table through save and open dialogs. In CanExecute both
 * commands cache every DataGrid of the window and its first VoiceDataGrid. In Execute they cancel
 * pending edits on those grids, ask for a file, and bracket the project call with the
 * voice-section add-command's BackupSections and PushAction(true). Export writes the project's
 * VoiceSection; import, after a yes/no confirmation, reads into the project's Sentences and
 * reports success or the returned message.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.SpiEncoder.Command {
    internal class VoiceSection_ExportCommand : Abstract_Window_MenuItemCommand {

        protected internal List<DataGrid>? DataGrids { get; private set; }

        protected internal DataGrid? VoiceDataGrid { get; private set; }

        public VoiceSection_ExportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Export, true) { }

        protected override void Execute() {

            // Cancels any uncommitted cell edit in every grid of the window before the file is
            // written.
            foreach (DataGrid item in this.DataGrids!) {
                item.CancelEdit();
            }

            InvokeSaveFileDialog dialog = Settings.SentenceSaveFileDialog;
            dialog.Title = GuiFactory.GetXmlDataProviderString("ExportVoiceSectionFile");
            // The save dialog starts in the project file's folder; with no project path the empty
            // directory fails Directory.Exists and the dialog keeps its own folder.
            String directory = String.IsNullOrEmpty(ViewModel.ProjectStatus!.ProjectPath) ? String.Empty : Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath)!;
            if (Directory.Exists(directory)) {
                dialog.InitialDirectory = directory;
            }

            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // A target whose access rules are protected is refused with E000A unless the user is
            // an administrator.
            if (SystemInfo.AreAccessRulesProtected(dialog.InvokeDialog.FileName) && !SystemInfo.IsUserAdministrator) {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E000A, dialog.InvokeDialog.FileName);
                return;
            }

            // Backup and push are both skipped when the view model has no add-command; message
            // _126 appears only when ExportSection returns true.
            IVoiceSection_AddCommand? undo = ViewModel.GetVoiceSection_AddCommand;
            undo?.BackupSections();
            if (ProjectFactory.ExportSection<Voice_Section>(ViewModel, VoiceDataGrid!, ViewModel.Project!.VoiceSection, dialog.InvokeDialog.FileName)) {
                MessageBoxFactory.MessageBoxShow(ErrorCode._126);
            }
            undo?.PushAction(true);
        }

        protected override Boolean CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                // The grid list and voice grid are looked up once and reused; the command is
                // enabled as soon as a grid list exists, even if it holds no VoiceDataGrid.
                if (this.DataGrids == null) {
                    this.DataGrids = this.Window.GetChildOfTypes<DataGrid>();
                }
                if (this.VoiceDataGrid == null && this.DataGrids != null) {
                    this.VoiceDataGrid = this.DataGrids.OfType<VoiceDataGrid>().FirstOrDefault();
                }

                return DataGrids != null;
            } catch {
                return false;
            }
        }
    }

    internal class VoiceSection_ImportCommand : Abstract_Window_MenuItemCommand {

        protected internal List<DataGrid>? DataGrids { get; private set; }

        protected internal DataGrid? VoiceDataGrid { get; private set; }

        public VoiceSection_ImportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Import, true) { }

        protected override void Execute() {

            foreach (DataGrid item in this.DataGrids!) {
                item.CancelEdit();
            }

            InvokerOpenFileDialog dialog = Settings.VoiceSectionFileDialog;
            dialog.Title = GuiFactory.GetXmlDataProviderString("ImportVoiceSectionFile");

            // When InitializationDirectory returns false and a project path is set, the dialog
            // falls back to the project file's folder if it exists.
            if (!ViewModel.ProjectStatus!.InitializationDirectory(dialog) && !String.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath)) {
                String projectDirectory = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath)!;
                if (Directory.Exists(projectDirectory)) {
                    dialog.InitialDirectory = projectDirectory;
                }
            }

            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // Nothing is imported unless the user confirms with Yes.
            if (MessageBoxFactory.MessageBoxShow(ErrorCode._113, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {

                try {

                    IVoiceSection_AddCommand? undo = ViewModel.GetVoiceSection_AddCommand;
                    undo?.BackupSections();
                    // The tuple's first item marks success; on failure its second item is shown
                    // with error _19. An exception here skips PushAction and is shown in an error
                    // box.
                    Tuple<Boolean, String> result = ProjectFactory.ImportVoiceSection(ViewModel, VoiceDataGrid!, ViewModel.Project!.Sentences, dialog.InvokeDialog.FileName);
                    undo?.PushAction(true);

                    if (result.Item1) {
                        MessageBoxFactory.MessageBoxShow(ErrorCode._127);
                    } else {
                        MessageBoxFactory.MessageBoxShow(ErrorCode._19, result.Item2);
                    }
                } catch (Exception e) {
                    MessageBoxFactory.ErrorMessageBoxShow(e.Message, MessageBoxButton.OK);
                }
            }
        }

        protected override Boolean CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrids == null) {
                    this.DataGrids = this.Window.GetChildOfTypes<DataGrid>();
                }
                if (this.VoiceDataGrid == null && this.DataGrids != null) {
                    this.VoiceDataGrid = this.DataGrids.OfType<VoiceDataGrid>().FirstOrDefault();
                }

                return DataGrids != null;
            } catch {
                return false;
            }
        }
    }
}
