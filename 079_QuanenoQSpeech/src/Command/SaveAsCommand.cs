/*
 * Saves the project through two commands that call each other. SaveAsCommand asks for a file name,
 * sets ProjectPath and delegates to SaveCommand. SaveCommand falls back to SaveAsCommand when no
 * path is set. SaveCommand expects an array holding the window and the project. It writes the
 * file, then refreshes the in-memory temporary project and the recent-file history. Both commands
 * refuse while any voice section is encoding.
 */
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class SaveAsCommand : ICommands
    {
        #region constructors and destructors
        internal SaveAsCommand(ViewModel viewModel)
        {
            this._viewModel = viewModel;
        }
        #endregion

        #region member fields
        private readonly ViewModel _viewModel;
        #endregion

        #region ICommands
        public override void Execute(object parameter)
        {
            this._viewModel.AllowDrop = false;
            foreach (var section in this._viewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.RunEncoding, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }
            var invokeSaveFileDialog = Settings.SaveProjectDialog(this._viewModel.XmlLanguageDataProvider);

            // The dialog is seeded with the current file name and folder, or the default name for
            // a project that has never been saved.
            invokeSaveFileDialog.FileName = this._viewModel.ProjectStatus.ProjectPath == string.Empty ? this._viewModel.ProjectStatus.DefaultProjectName : Path.GetFileName(this._viewModel.ProjectStatus.ProjectPath);
            if (!string.IsNullOrEmpty(this._viewModel.ProjectStatus.ProjectPath))
            {
                invokeSaveFileDialog.InitialDirectory = Path.GetDirectoryName(this._viewModel.ProjectStatus.ProjectPath);
            }
            else if (this._viewModel.HistoryFile.HistoryProject.Count > 0)
            {
                invokeSaveFileDialog.InitialDirectory = Path.GetDirectoryName(this._viewModel.HistoryFile.HistoryProject[0].Title);
            }

            if (invokeSaveFileDialog.Invoke() != System.Windows.Forms.DialogResult.OK)
            {
                this._viewModel.AllowDrop = true;
                return;
            }

            // The chosen name becomes ProjectPath before SaveCommand runs, and the same parameter
            // array is passed through to it.
            this._viewModel.ProjectStatus.ProjectPath = invokeSaveFileDialog.InvokeDialog.FileName;
            new SaveCommand(this._viewModel).Execute(parameter);
            this._viewModel.AllowDrop = true;
        }
        #endregion
    }

    internal class SaveCommand : ICommands
    {
        #region constructors and destructors
        internal SaveCommand(ViewModel viewModel)
        {
            this._viewModel = viewModel;
        }
        #endregion

        #region member fields
        private readonly ViewModel _viewModel;
        #endregion

        #region ICommands
        public override void Execute(object parameter)
        {
            foreach (var section in this._viewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.RunEncoding, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }
            try
            {
                this._viewModel.AllowDrop = false;
                // A parameter that is not an array ends without saving. Element 0 must be the
                // Window and element 1 the QSpeechProject.
                var args = parameter as object[];

                if (args == null)
                {
                    this._viewModel.AllowDrop = true;
                    return;
                }

                var project = args[1]as QSpeechProject;
                var win = args[0]as Window;

                if (project == null || win == null)
                {
                    this._viewModel.AllowDrop = true;
                    return;
                }


                GuiFactory.CancelUiEdit(win);

                if (this._viewModel.ProjectStatus.ProjectPath != string.Empty)
                {
                    // For a path with protected access rules, a user who is not an administrator
                    // gets UacIsEnabled and nothing is written.
                    if (Windows.SystemInfo.AreAccessRulesProtected(this._viewModel.ProjectStatus.ProjectPath) && !Windows.SystemInfo.IsUserAdministrator)
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.UacIsEnabled, this._viewModel.ProjectStatus.ProjectPath);
                        this._viewModel.AllowDrop = true;
                        return;
                    }


                    QSpeechProjectManager.Write(this._viewModel.ProjectStatus.ProjectPath, project, this._viewModel.ProjectStatus.SaveNewProject);
                    // Success is judged by the file existing after Write. The same check gates the
                    // temporary-project and history updates below.
                    MessageBoxFactory.MessageBoxShow(File.Exists(this._viewModel.ProjectStatus.ProjectPath) ? ErrorCode.SaveAsSuccess : ErrorCode.ApplicationError);
                    this._viewModel.OnlyReSave = false;

                    if (File.Exists(this._viewModel.ProjectStatus.ProjectPath))
                    {
                        this._viewModel.ProjectStatus.DeleTempProject();
                        // The saved project is serialized again into memory as the new temporary
                        // project, matching the step OpenProjectCommand performs after a read.
                        var stream = new MemoryStream ();
                        QSpeechProjectManager.Write(stream, project, false);
                        if (stream.Length > 0)
                        {
                            this._viewModel.ProjectStatus.TempProjectPath = stream;
                        }

                        this._viewModel.HistoryFile.AddHistoryFile(this._viewModel.ProjectStatus.ProjectPath);
                    }
                }
                else
                {
                    // With no path yet, Save becomes Save As, which sets the path and calls back
                    // into this command. Cancelling the dialog ends both without writing.
                    new SaveAsCommand(this._viewModel).Execute(parameter);
                }

                this._viewModel.AllowDrop = true;
            }
            catch
            {
                // Any exception restores AllowDrop and shows ApplicationError.
                this._viewModel.AllowDrop = true;
                MessageBoxFactory.MessageBoxShow(ErrorCode.ApplicationError);
            }
        }
        #endregion
    }
}
