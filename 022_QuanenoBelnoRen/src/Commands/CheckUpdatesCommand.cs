/*
 * Runs the auto-update tool to check for a newer release of the running product, if that tool is
 * registered. It reads the product name and version from attributes on the entry assembly, picks
 * the culture to pass, then invokes the tool and waits for it to exit. If the tool is not
 * registered, the command posts an error to the project's message list instead. Drag-and-drop onto
 * the main window is off for the whole run.
 */
using System;
using System.Reflection;
using System.Threading;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;
using Quaneno.Tools;
using System.Globalization;

namespace Quaneno.BelnoRen.Commands
{
	internal class CheckUpdatesCommand : ICommands
	{
        public override void Execute(object parameter)
        {
            // The finally block turns drop back on, including after the early returns when no view
            // model is attached.
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                IToolInfo info;
                if (ToolInfoManager.TryGetInfo(ToolId.NyAutoUpdate, out info))
                {
                    var viewModel = (ViewModel)FormSingleton.MainForm.DataContext;
                    if (viewModel == null) return;
                    viewModel.CodeConverterProject.Messages.Clear();
                    // GetEntryAssembly returns null when there is no managed entry point, so the
                    // calling assembly supplies the attributes then.
                    var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                    var productName = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                    var quanenoProductVersionAttribute = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                    // If either attribute is missing, nothing is invoked and no message is added.
                    if (productName != null && quanenoProductVersionAttribute != null)
                    {
                        var culture = Thread.CurrentThread.CurrentCulture;
                        // The two listed LCIDs keep the thread's culture; every other culture is
                        // replaced by en-US before it is handed to the updater.
                        switch (culture.LCID)
                        {
                            case 2052:
                            case 1028:
                                break;
                            default:
                                culture = new CultureInfo("en-US");
                                break;
                        }
                        // The tool gets "<ProductName> <BuildVersion>": for example, name "Tool"
                        // with build version "1.0.3" gives "Tool 1.0.3".
                        var autoUpdate = new AutoUpdateInvokeParameter(
                            productName.ProductName + " " + quanenoProductVersionAttribute.Version.BuildVersion, culture) { CheckForUpdates = true };
                        info.Invoke(autoUpdate);
                        // This blocks the calling UI thread until the updater process ends.
                        info.WaitForExit();
                    }
                }
                else
                {
                    var viewModel = (ViewModel)FormSingleton.MainForm.DataContext;
                    if(viewModel==null) return;
                    viewModel.CodeConverterProject.Messages.Clear();
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60008));
                }
            }
            
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
    }
}
