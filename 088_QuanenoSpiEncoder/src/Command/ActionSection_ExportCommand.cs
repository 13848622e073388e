/*
 * Exports the project's action section to a file the user picks in a save dialog. CanExecute looks
 * up every data grid in the window once and caches the list, together with the first action grid
 * among them. Execute cancels open edits on all cached grids and opens the dialog in the project's
 * folder when that folder exists. It then refuses protected paths for non-administrators and hands
 * the action grid and section to ProjectFactory.ExportSection. When a voice-section command
 * exists, it backs up its sections before the export and pushes an action after it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Windows;

namespace Quaneno.SpiEncoder.Command
{
    internal class ActionSection_ExportCommand : Abstract_Window_MenuItemCommand
    {
        protected internal List<System.Windows.Controls.DataGrid> DataGrids { get; private set; } = null;
        protected internal System.Windows.Controls.DataGrid ActionDataGrid { get; private set; } = null;

        public ActionSection_ExportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ActionSection_Export, true)
        {
        }

        protected override void Execute()
        {
            // Any open cell edit on every grid is cancelled before the export reads the section.
            foreach (System.Windows.Controls.DataGrid dataGrid in DataGrids)
            {
                dataGrid.CancelEdit();
            }

            InvokeSaveFileDialog saveFileDialog = Settings.SentenceSaveFileDialog;
            saveFileDialog.Title = GuiFactory.GetXmlDataProviderString("ExportActionSectionFile");

            // With no project path the directory is the empty string. Directory.Exists returns
            // false for it, so the dialog's initial directory is then left unchanged.
            string projectsDirectory = string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath)
                ? string.Empty
                : Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
            if (Directory.Exists(projectsDirectory))
            {
                saveFileDialog.InitialDirectory = projectsDirectory;
            }

            // Any result other than OK, such as cancelling, ends the command without exporting.
            if (saveFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // A protected target path blocks non-administrators: an error naming the file is shown
            // and nothing is exported.
            if (SystemInfo.AreAccessRulesProtected(saveFileDialog.InvokeDialog.FileName) && !SystemInfo.IsUserAdministrator)
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E000A, saveFileDialog.InvokeDialog.FileName);
                return;
            }

            IVoiceSection_AddCommand voiceSectionBox = ViewModel.GetVoiceSection_AddCommand;

            // Both BackupSections here and PushAction after the export are skipped when there is
            // no voice-section command.
            voiceSectionBox?.BackupSections();

            // The success message appears only when ExportSection returns true. PushAction below
            // runs either way.
            if (ProjectFactory.ExportSection(ViewModel, ActionDataGrid, ViewModel.Project.ActionSection, saveFileDialog.InvokeDialog.FileName))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.SaveData_SuccessfullyCompleted);
            }

            voiceSectionBox?.PushAction(true);
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                // The grid list and the action grid are resolved once and reused on later calls.
                // ActionDataGrid stays null when no action grid is among the grids.
                if (DataGrids == null)
                {
                    DataGrids = DependencyFactory.GetChildOfTypes<System.Windows.Controls.DataGrid>(Window);
                }

                if (ActionDataGrid == null)
                {
                    ActionDataGrid = DataGrids?.OfType<ActionDataGrid>().FirstOrDefault();
                }

                // Enabled whenever the grid lookup produced a list, even one without an action
                // grid.
                return DataGrids != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
