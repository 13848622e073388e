/*
 * Starts the registered auto-update tool with a fixed version string and no culture, asks it to
 * check for updates, then waits until the tool exits.
 */
using System.Globalization;
using Quaneno.Tools;

namespace Quaneno.Assembly.UI.Commands;

internal class CheckUpdateCommand : CommandBase
{
    public override void Execute(object parameter)
    {
        var tool = ToolInfoManager.GetInfo(ToolId.AutoUpdate);
        // If no auto-update tool is registered, the command does nothing.
        if (tool == null)
            return;

        var aup = new AutoUpdateInvokeParameter(
            "ZENNONIX 2.71 [Build 250909.00]",
            (CultureInfo) null)
        {
            CheckForUpdates = true
        };
        tool.Invoke(aup);
        tool.WaitForExit();
    }
}
