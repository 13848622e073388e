/*
 * Launches the QWRITER tool, passing it a file path beside the saved project when there is one.
 * That path is the project path with its extension replaced by the one registered for the default
 * FileType. If the project has no file on disk, the tool starts with no arguments. A tool that is
 * not registered shows E0012, and any exception shows E0013.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QTone.Command {
    internal class QWriterCommand : ICommands {
        protected ViewModel ViewModel { get; }
        internal QWriterCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }

        public override void Execute(object parameter) {
            try {
                var qTonePath = ViewModel.ProjectStatus.ProjectPath;
                var nyAssemblyPath = string.Empty;
                if (qTonePath != null && File.Exists(qTonePath)) {
                    // For example, a project saved as song.x becomes song plus the default file
                    // type's extension, in the same folder.
                    nyAssemblyPath = Path.ChangeExtension(qTonePath, EnumEx.GetFileTypeExtension(default(FileType)));
                }

                // Only the project file's existence is tested here, not the existence of the
                // derived path.
                if (nyAssemblyPath != string.Empty && File.Exists(qTonePath)) {
                    if (ToolInfoManager.TryGetInfo(ToolId.QWRITER, out var toolInfo)) {
                        toolInfo.Invoke(new DefaultInvokeParameter(new[] { nyAssemblyPath }));
                    } else {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0012);
                    }
                } else {
                    if (ToolInfoManager.TryGetInfo(ToolId.QWRITER, out var toolInfo)) {
                        toolInfo.Invoke(new DefaultInvokeParameter(new string[0]));
                    } else {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0012);
                    }
                }
            } catch {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E0013);
            }
        }
    }
}
