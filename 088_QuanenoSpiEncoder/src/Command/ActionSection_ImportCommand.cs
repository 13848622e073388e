/*
 * Loads the project's action section from a file chosen in an open dialog, after the user confirms
 * overwriting, and records the change as a single undoable action. CanExecute caches every data
 * grid in the window and the first action grid among them. Execute cancels open edits and sets the
 * dialog's starting folder. It then runs ProjectFactory.ImportActionSection between a snapshot
 * taken before the import and one taken after it. The action goes on the undo stack only when the
 * two snapshots differ, and the import result selects a success or a format-error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class ActionSection_ImportCommand : Abstract_Window_MenuItemCommand
    {
        protected internal List<System.Windows.Controls.DataGrid> DataGrids { get; private set; } = null;
        protected internal System.Windows.Controls.DataGrid ActionDataGrid { get; private set; } = null;

        public ActionSection_ImportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ActionSection_Import, true)
        {
        }

        protected override void Execute()
        {
            // Open cell edits are cancelled on every cached grid before the section is replaced.
            foreach (System.Windows.Controls.DataGrid dataGrid in DataGrids)
            {
                dataGrid.CancelEdit();
            }

            InvokerOpenFileDialog openFileDialog = Settings.ActionSectionFileDialog;
            openFileDialog.Title = GuiFactory.GetXmlDataProviderString("ImportActionSectionFile");

            // When InitializationDirectory returns false and a project path is known, the
            // project's folder becomes the starting directory if it exists. When it returns true,
            // nothing more is set here.
            if (!ViewModel.ProjectStatus.InitializationDirectory(openFileDialog) && !string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath))
            {
                string projectsDirectory = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
                if (Directory.Exists(projectsDirectory))
                {
                    openFileDialog.InitialDirectory = projectsDirectory;
                }
            }

            // Cancelling the dialog ends the command with no change.
            if (openFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // Answering No leaves the project untouched.
            if (MessageBoxFactory.MessageBoxShow(ErrorCode.QuestionOverWriteSection, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                try
                {
                    Normal_ActionSection_Action normalActionSectionAction = new Normal_ActionSection_Action(ViewModel);
                    // Order matters: the undo snapshot is taken before the import and the redo
                    // snapshot after it, so the two capture the before and after states.
                    normalActionSectionAction.BackupUndoSections();

                    Tuple<bool, string> success = ProjectFactory.ImportActionSection(ViewModel, ActionDataGrid, ViewModel.Project.Sentences, openFileDialog.InvokeDialog.FileName);

                    normalActionSectionAction.BackupRedoSections();

                    // If the sections are equal before and after, no undo entry is added, even
                    // when the import reported success.
                    if (!normalActionSectionAction.CompareSections())
                    {
                        ViewModel.UndoManager.Push(normalActionSectionAction);
                    }

                    // Item1 is the success flag, and on failure Item2 is passed into the
                    // format-error message. Whether an undo entry was pushed above does not depend
                    // on this result.
                    if (success.Item1)
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.SuccessfullyReadingFromFile);
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.IncorrectFileFormatRow, success.Item2);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                }
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                // The grids are resolved once and cached. ActionDataGrid stays null when no action
                // grid is found, yet the command is still enabled.
                if (DataGrids == null)
                {
                    DataGrids = DependencyFactory.GetChildOfTypes<System.Windows.Controls.DataGrid>(Window);
                }

                if (ActionDataGrid == null)
                {
                    ActionDataGrid = DataGrids?.OfType<ActionDataGrid>().FirstOrDefault();
                }

                return DataGrids != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
