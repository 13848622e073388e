/*
 * Runs the external auto-update tool to check for a newer release of this product. Execute blocks
 * file drops and looks up the tool. If the tool is registered, it reads the product name and
 * version from the entry assembly, launches the tool and waits for it to exit. Drops are allowed
 * again afterwards. CanExecute enables the command only when the check tool's executable sits in
 * the same folder as the assembly that defines ViewModel.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;

namespace Quaneno.SpiEncoder.Command {
    internal class UpdatesCommand : Abstract_MenuItemCommand {
        public UpdatesCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.Updates) {
        }
        public override void Execute(object parameter) {
            ViewModel.AllowDrop = false;
            if (ToolInfoManager.TryGetInfo(ToolId.QuanenoAutoUpdateTool, out IToolInfo toolInfo) == true) {
                // GetEntryAssembly can return null, so the calling assembly is used in that case.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                // If either attribute is missing, the tool is not started and no message is shown.
                if (Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute)) is QuanenoProductNameAttribute productName &&
                    Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute)) is QuanenoProductVersionAttribute productVersion) {
                    // The tool receives the product name and build version joined by a space, plus
                    // the current culture.
                    AutoUpdateInvokeParameter parameter_AutoUpdate = new AutoUpdateInvokeParameter(productName.ProductName + " " + productVersion.Version.BuildVersion, Thread.CurrentThread.CurrentCulture) {
                        CheckForUpdates = true
                    };
                    toolInfo.Invoke(parameter_AutoUpdate);
                    // WaitForExit blocks this thread until the tool ends, so AllowDrop stays false
                    // for the whole run.
                    toolInfo.WaitForExit();
                }
            }
            else {
                MessageBoxFactory.MessageBoxShow(ErrorCode.Undoable_QuanenoAutoUpdateToolNotFound);
            }
            ViewModel.AllowDrop = true;
        }
        public override bool CanExecute(object parameter) {
            // CodeBase is a file URI; LocalPath turns it into a plain path before the folder is
            // taken.
            string directory = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(ViewModel)).CodeBase).LocalPath);
            return ToolInfoManager.TryGetInfo(ToolId.Check_QuanenoAutoUpdateTool, out IToolInfo toolInfo) && Path.GetDirectoryName(toolInfo.ExecutableName) == directory;
        }
    }
}
