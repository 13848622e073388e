/*
 * Closes the current project after the user confirms. It stops playback, commits or cancels any
 * grid edit, and refuses to close while a voice section is still encoding. When changes are
 * pending it offers to save them, and it stays open if they are still pending after the save. Only
 * then does it record the last project body, delete the temporary project and clear the project
 * flag. Drag and drop is blocked for the whole run and re-enabled in the finally block on every
 * exit path.
 */
using System.Linq;
using System.IO;
using System.Windows;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    #region CloseCommand

    internal class CloseCommand : ICommands
    {
        private readonly ViewModel _viewModel;

        internal CloseCommand(ViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void Execute(object parameter)
        {   
            try
            {
                // Playback is stopped before the confirmation prompt, so it stays stopped even if
                // the user answers No.
                _viewModel.Player.Stop();

                _viewModel.AllowDrop = false;

                if (MessageBoxFactory.MessageBoxShow(ErrorCode.DoYouCloseProject, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

                // The parameter must be a Window; anything else throws here, and only after the
                // user has agreed to close.
                var window = (Window)parameter;

                GuiFactory.CancelUiEdit(window);

                // Only the first section that is still encoding is reported, and the close is
                // abandoned.
                foreach (var item in _viewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing))
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.ExplorerEncode, new object[] {item.Label, Path.GetFileName(item.Path.Value)});
                    _viewModel.AllowDrop = true;
                    return;
                }

                if (QSpeechProjectFactory.IsSave(_viewModel))
                {
                    // The prompt names the project path, or the default project name when the
                    // project has never been saved to a path.
                    if (MessageBoxFactory.MessageBoxShow(ErrorCode.WhetherToSaveOfQSpeechProject, MessageBoxButton.YesNo,
                          _viewModel.ProjectStatus.ProjectPath ==  string.Empty
                        ? _viewModel.ProjectStatus.DefaultProjectName
                        : _viewModel.ProjectStatus.ProjectPath) == MessageBoxResult.Yes)
                    {
                        new SaveCommand(_viewModel).Execute(new object[] {window, _viewModel.QSpeechProject});
                        // A save that leaves changes pending keeps the project open.
                        if (QSpeechProjectFactory.IsSave(_viewModel))
                            return;
                    }
                }

                GuiFactory.RecordLastBody(_viewModel.QSpeechProject);

                // The temporary project is deleted before the flag is cleared.
                _viewModel.ProjectStatus.DeleTempProject();
                _viewModel.ProjectStatus.HaveProject = false;
            }
            finally
            {
                _viewModel.AllowDrop = true;
            }
        }
    }

    #endregion
}
