/*
 * Shared flow for commands that replace the current project with a fresh one. It stops playback,
 * refuses while any voice section is encoding, offers to save pending changes and discards the
 * previous temporary project. It then calls the subclass's Initialize, resets the demo lists and
 * the project status, and stores a serialized snapshot of the new project as the temporary
 * project. Last, it resets the window's pin tab items and Information tab and calls BackgroundRun.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.QSpeech.Command
{
    public abstract class absNewCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }
        /// <summary>
        /// True by default; the two-argument constructor lets a subclass pass false so the project
        /// count is not incremented.
        /// </summary>
        protected readonly Boolean NewProject = true;

        protected absNewCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected absNewCommand(ViewModel viewModel, Boolean newProject)
        {
            ViewModel = viewModel;
            NewProject = newProject;
        }

        public override void Execute(object parameter)
        {
            ViewModel.Player.Stop();

            // check voice section is encodeing
            var sect = ViewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing).FirstOrDefault();
            if (sect != null)
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.ChipEncodeing, sect.Label,
                        Path.GetFileName(sect.Path.Value));
                return;
            }

            // The parameter is cast straight to Window, so it must be the owning window.
            var window = (System.Windows.Window)parameter;
            if (ViewModel.ProjectStatus == null || ViewModel.QSpeechProject == null)
                return;

            if (ViewModel.ProjectStatus.HaveProject)
            {
                GuiFactory.CancelUiEdit(window);
                if (QSpeechProjectFactory.IsSave(ViewModel))
                {
                    // Answering No throws the changes away; a save that leaves changes pending
                    // keeps the current project, otherwise the temporary project is deleted.
                    if (MessageBoxFactory.MessageBoxShow(window, ErrorCode.HaveChanges, System.Windows.MessageBoxButton.YesNo,
                        ViewModel.ProjectStatus.ProjectPath == string.Empty ? ViewModel.ProjectStatus.DefaultProjectName : ViewModel.ProjectStatus.ProjectPath) == System.Windows.MessageBoxResult.Yes)
                    {
                        new SaveCommand(ViewModel).Execute(new Object[] { window, ViewModel.QSpeechProject });
                        if (QSpeechProjectFactory.IsSave(ViewModel))
                            return;
                    }
                }
                ViewModel.ProjectStatus.DeleTempProject();
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            // Every DataGrid in the window drops its current cell before the project data is
            // replaced.
            foreach (var item in DependencyFactory.GetChildOfTypes<System.Windows.Controls.DataGrid>(window))
                item.CurrentCell = new System.Windows.Controls.DataGridCellInfo();

            // Initialize must run before the snapshot below, so the serialized stream reflects the
            // new project.
            Initialize();

            ViewModel.SentenceDemos?.Initialize();
            ViewModel.Sentence_2ndDemos?.Initialize();
            if (NewProject)
                ViewModel.ProjectStatus.IncProjectCount();
            ViewModel.ProjectStatus.HaveProject = true;
            ViewModel.ProjectStatus.ProjectPath = String.Empty;

            // The project is written into memory, not to disk; an empty stream leaves
            // TempProjectPath unchanged.
            var memoryStream = new MemoryStream();
            QSpeechProjectManager.Write(memoryStream, ViewModel.QSpeechProject, false);
            if (memoryStream.Length > 0)
                ViewModel.ProjectStatus.TempProjectPath = memoryStream;

            GuiFactory.InitializationPinTabItem(window);
            GuiFactory.ChangeTabItem(window, MenuItemType.Information);

            // BackgroundRun runs while the wait cursor is still shown; the cursor is cleared only
            // after it returns.
            BackgroundRun(window);

            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        protected abstract void Initialize();

        protected abstract void BackgroundRun(System.Windows.Window window);
    }
}
