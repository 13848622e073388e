/*
 * Starts the auto-update tool in check-for-updates mode if its tool info is found, then waits for
 * the tool to exit. With no tool info the command does nothing.
 */
using System.Globalization;
using Quaneno.Tools;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class CheckForUpdateCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            IToolInfo toolInfo = ToolInfoManager.GetInfo(ToolId.AutoUpdate);
            if (toolInfo != null)
            {
                AutoUpdateInvokeParameter parameter = new AutoUpdateInvokeParameter("Q-Light 1.76 [Build 230823.00]", (CultureInfo)null);
                parameter.CheckForUpdates = true;
                toolInfo.Invoke(parameter);
                // Blocks the calling thread until the tool has exited.
                toolInfo.WaitForExit();
            }
        }
    }
}
