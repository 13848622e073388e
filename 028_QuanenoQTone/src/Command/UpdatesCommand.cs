/*
 * Runs the AUTOUPDATE tool in check-for-updates mode for this application and waits for it to
 * close, with file drops disabled meanwhile. The product name and build version come from custom
 * attributes on the entry assembly, or on the calling assembly when there is no entry assembly.
 */
using System;
using System.Reflection;
using System.Threading;
using Quaneno.Core;
using Quaneno.QTone.Gui;
using Quaneno.Tools;

namespace Quaneno.QTone.Command {
    internal class UpdatesCommand : ICommands {
        protected ViewModel ViewModel { get; }
        internal UpdatesCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }
        
        public override void Execute(object parameter) {
            ViewModel.AllowDrop = false;
            if (ToolInfoManager.TryGetInfo(ToolId.AUTOUPDATE, out var toolInfo)) {
                var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                var productName = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                var productVersion = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                // If either attribute is missing, or the tool is not registered, nothing is
                // launched and no message is shown.
                if (productName != null && productVersion != null) {
                    // The tool receives a single string made of the name, a space and the build
                    // version, along with the current thread's culture.
                    var invokeParameter = new AutoUpdateInvokeParameter($"{productName.ProductName} {productVersion.Version.BuildVersion}", Thread.CurrentThread.CurrentCulture) {
                        CheckForUpdates = true
                    };
                    toolInfo.Invoke(invokeParameter);
                    toolInfo.WaitForExit();
                }
            }
            ViewModel.AllowDrop = true;
        }
    }
}
