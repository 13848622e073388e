/*
 * Launches the registered QWriter tool. When the project file exists, the tool gets the project
 * path with its extension changed to the Esw type; otherwise it gets no path.
 */
using System.IO;
using System.Windows;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QSpeech.Command
{
    internal class QWriterCommand : ICommands
    {
        #region ICommands
        public override void Execute(object parameter)
        {
            try
            {
                // The parameter may be the main window, whose view model supplies the project
                // path, or a path string. A window wins, because its view-model path replaces the
                // string.
                var viewModel = (parameter as Window)?.DataContext as ViewModel;
                string projectPath = parameter as string;
                if (viewModel != null)
                {
                    projectPath = viewModel?.ProjectStatus?.ProjectPath;
                }

                var projectFulPath = string.Empty;

                if (projectPath != null && File.Exists(projectPath))
                {
                    projectFulPath = Path.ChangeExtension(projectPath, FileType.Esw.GetFileTypeExtension());
                }

                if (!ToolInfoManager.TryGetInfo(ToolId.QWriter, out var info))
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.OpenQWriterFailure);
                    return;
                }

                // Whether a path is passed depends only on the project file existing, not on the
                // Esw file.
                info.Invoke(projectFulPath != string.Empty && File.Exists(projectPath) ? new DefaultInvokeParameter(projectFulPath) : new DefaultInvokeParameter());
            }
            catch
            {
                // Any exception while looking up or launching the tool shows RunQWriterFailure.
                MessageBoxFactory.MessageBoxShow(ErrorCode.RunQWriterFailure);
            }
        }
        #endregion
    }
}
