/*
 * Starts the auto-update tool to check for a newer build of this product. Execute looks the tool
 * up through ToolInfoManager and reads the product name and version attributes from the entry
 * assembly. It builds an invoke parameter from them and the current thread's culture, then starts
 * the tool and waits on it. A tool that cannot be found is reported in a message box, and the
 * command is always enabled.
 */
using System;
using System.Reflection;
using System.Threading;

using Quaneno.Core;
using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.Tools;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Menu_UpdatesCommand : AbstractMenuItemCommand
    {
        internal Menu_UpdatesCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.Updates)
        {
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdator, out IToolInfo toolInfo))
            {
                // GetEntryAssembly can return null when the process was not started from a managed
                // entry point, hence the fallback to the calling assembly.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                QuanenoProductNameAttribute? productName = (QuanenoProductNameAttribute?)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                QuanenoProductVersionAttribute? version = (QuanenoProductVersionAttribute?)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                // If either attribute is missing, nothing is started and no message is shown.
                if (productName is not null && version is not null)
                {
                    AutoUpdateInvokeParameter invokeParameter = new(productName.ProductName + " " + version.Version.BuildVersion, Thread.CurrentThread.CurrentCulture)
                    {
                        CheckForUpdates = true
                    };
                    toolInfo.Invoke(invokeParameter);
                    // Execute does not return until WaitForExit does.
                    toolInfo.WaitForExit();
                }
            }
            else
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E000E);
            }
        }

        /// <summary>
        /// Determines whether [can execute] [the specified parameter].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(object? parameter)
        {
            return true;
        }
    }
}
