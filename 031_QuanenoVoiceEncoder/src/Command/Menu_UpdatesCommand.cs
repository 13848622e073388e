/*
 * Runs the Updates menu entry: it pauses the owning window's load timer and file dropping, hands
 * the auto-update tool a product label and the view model's culture, and blocks until that tool
 * exits. The window is captured from the command parameter inside CanExecute, which Execute calls
 * first, so a parameter that is not a DefaultForm ends the run before any tool is started.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Reflection;
using System.Windows;

namespace Quaneno.VoiceEncoder.Command
{
    internal class Menu_UpdatesCommand : absMenuItemCommand
    {
        /// <summary>
        /// Set from the first parameter that is a DefaultForm; once set, later parameters never
        /// replace it.
        /// </summary>
        internal DefaultForm Window { get; private set; }

        internal Menu_UpdatesCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Updates)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Dropping stays off for the whole run and is turned back on in both the normal
                // path and the catch path.
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (!this.CanExecute(parameter))
                {
                    // Jumps to the catch block, which only re-enables dropping; the finally block
                    // still restarts the timer if a window was captured earlier.
                    throw new Exception();
                }

                Window.LoadTimerStop();
                GuiFactory.CancelUiEdit(Window);

                if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdates, out IToolInfo quanenoToolInfo))
                {
                    // GetEntryAssembly can return null when the process was started from unmanaged
                    // code, hence the fallback to the calling assembly.
                    var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                    // If either attribute is missing, no tool is invoked and no message is shown.
                    if (Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute)) is QuanenoProductNameAttribute productName &&
                        Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute)) is QuanenoProductVersionAttribute productVersion)
                    {
                        // The label is the product name and build version joined by one space.
                        AutoUpdateInvokeParameter invokeParameter = new AutoUpdateInvokeParameter($"{productName.ProductName} {productVersion.Version.BuildVersion}", ViewModel.CultureInfo)
                        {
                            CheckForUpdates = true
                        };

                        quanenoToolInfo.Invoke(invokeParameter);

                        // Blocks the calling thread until the updater exits, so dropping and the
                        // timer come back only afterwards.
                        quanenoToolInfo.WaitForExit();
                    }
                }
                else
                {
                    MessageBoxFactory.MessageBoxShow(Window, ErrorCode.E0008);
                }

                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally
            {
                Window?.LoadTimerStart();
            }
        }

        public override bool CanExecute(object parameter)
        {

            try
            {
                // A parameter of another type leaves Window null, which disables the command.
                if (Window == null)
                {
                    Window = parameter as DefaultForm;
                }
                return SetEnabled(Window != null);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
