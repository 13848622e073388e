/*
 * Clears the project messages and then starts the registered auto-update tool, which is asked to
 * check for updates. It passes the tool a product label built from the entry assembly's product
 * name and build version, together with a UI culture, and then blocks until the tool exits. If the
 * tool isn't registered, an error message is shown instead. The command is refused while the
 * connection is busy, and drop on the main window stays off for the whole run.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System;
    using System.Linq;
    using System.Reflection;

    using Quaneno.Core;
    using Quaneno.CALVAVO.Core;
    using Quaneno.CALVAVO.Device;
    using Quaneno.CALVAVO.Gui;
    using Quaneno.CALVAVO.Util;
    using Quaneno.Tools;

    internal class CheckUpdatesCommand : ICommands
    {
        /// <inheritdoc />
        internal CheckUpdatesCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected ViewModel ViewModel { get; }


        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                ViewModel.Project.Messages.Clear();
                if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out IToolInfo? info))
                {
                    // GetEntryAssembly can return null, so the calling assembly is used as the
                    // fallback source of the product attributes.
                    Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
                    QuanenoProductNameAttribute quanenoProductName = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute))!;
                    QuanenoProductVersionAttribute quanenoProductVersion = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute))!;
                    // If either attribute is missing, nothing is launched and no message is shown.
                    if (quanenoProductName is not null && quanenoProductVersion is not null)
                    {
                        // The culture falls back to English when no supported culture has the
                        // current culture's LCID, so the updater only receives a culture the
                        // application lists as supported.
                        AutoUpdateInvokeParameter parameterInfo = new AutoUpdateInvokeParameter(
                            $"{quanenoProductName.ProductName} {quanenoProductVersion.Version.BuildVersion}",
                            Setting.SUPPORT_CULTURE.All(item => item.LCID != ViewModel.CultureInfo.LCID) ? Setting.ENGLISH_CULTURE : ViewModel.CultureInfo) { CheckForUpdates = true };
                        info.Invoke(parameterInfo);
                        // Waiting here keeps the UI thread blocked and drop disabled until the
                        // updater closes.
                        info.WaitForExit();
                    }
                }
                else
                {
                    MessageBoxUtil.MessageBoxShow(ErrorCode.LWCHECK03);
                }
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter) => base.CanExecute(parameter) && !ViewModel.Project.Connection.IsBusy;
    }
}
