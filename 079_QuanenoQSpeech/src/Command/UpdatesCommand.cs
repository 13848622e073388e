/*
 * Runs the auto-update tool for this product and blocks until it exits, with drag and drop turned
 * off meanwhile; the parameter is not used.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Tools;
using System;
using System.Globalization;
using System.Reflection;

namespace Quaneno.QSpeech.Command
{
    internal sealed class UpdatesCommand : ICommands
    {
        private readonly ViewModel _viewModel;

        internal UpdatesCommand(ViewModel viewModel)
        {
            _viewModel = viewModel;
        }
        public override void Execute(object parameter)
        {
            try
            {
                _viewModel.AllowDrop = false;
                IToolInfo toolInfo;
                // Without a registered auto-update tool, only a message box is shown.
                if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out toolInfo))
                {
                    // The entry assembly is null when managed code is hosted from unmanaged code,
                    // so the calling assembly is used instead.
                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                    QuanenoProductNameAttribute productName = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                    QuanenoProductVersionAttribute productVersion = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                    // If either product attribute is missing, nothing is launched and no message
                    // is shown.
                    if (productName != null && productVersion != null)
                    {
                        // The tool receives the product name and build version joined by a space,
                        // and is asked to check for updates in the view model's UI culture.
                        AutoUpdateInvokeParameter autoUpdateInvokeParameter = new AutoUpdateInvokeParameter(productName.ProductName + " " + productVersion.Version.BuildVersion) { CheckForUpdates = true, UiCulture = _viewModel.CultureInfo };
                        toolInfo.Invoke(autoUpdateInvokeParameter);
                        // Blocks the calling thread until the tool exits.
                        toolInfo.WaitForExit();
                    }
                }
                else
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.UnkownUpdateMessageBox);
                }
            }
            finally
            {
                _viewModel.AllowDrop = true;
            }
        }
    }
}
