/*
 * Launches the QWriter tool, passing the converted file when one exists and nothing otherwise. The
 * parameter is the window whose DataContext is the view model, and nothing happens when no source
 * file is open. An unregistered tool adds CODE60006; any exception is replaced by a cleared list
 * holding CODE60007.
 */
using System.IO;
using System.Windows;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Commands
{
	internal class QWriterCommand : ICommands
	{
		public override void Execute(object parameter)
		{
			try
			{
                var window = parameter as Window;
				var viewmodel = window?.DataContext as ViewModel;
                viewmodel?.CodeConverterProject.Messages.Clear();
                // A missing window or view model makes this expression null, so the method returns
                // here, and the code below may dereference viewmodel.
                if (string.IsNullOrEmpty(viewmodel?.CodeConverterProject.FilePath.Value)) return;
				var filePath = string.IsNullOrEmpty(viewmodel.ConvertPath.Value) ? string.Empty : viewmodel.ConvertPath.Value;
                // ConvertPath is checked again on disk, because the file may have been removed
                // since the conversion.
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    IToolInfo info;
                    if (ToolInfoManager.TryGetInfo(ToolId.Qwriter, out info))
                        info.Invoke(new DefaultInvokeParameter(new[] { filePath }));
                    else
                        viewmodel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60006));
                }
                else
                {
                    IToolInfo info2;
                    // Without a converted file, the tool is started with an empty argument list.
                    if (ToolInfoManager.TryGetInfo(ToolId.Qwriter, out info2))
                        info2.Invoke(new DefaultInvokeParameter(new string[0]));
                    else
                        viewmodel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60006));
                }
            }
			catch
			{
                var window = parameter as Window;
                var viewmodel = window?.DataContext as ViewModel;
                viewmodel?.CodeConverterProject.Messages.Clear();
                viewmodel?.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60007));
                return;
			}
		}
	}
}
