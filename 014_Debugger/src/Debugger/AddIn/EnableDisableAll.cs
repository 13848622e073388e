using System.Linq;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
	/// <summary>
	/// Sets every folder and breakpoint in the breakpoints pad to the opposite of the first
	/// folder's state, so mixed states all end up the same.
	/// </summary>
	public class EnableDisableAll : AbstractMenuCommand
	{
        public override void Run ()
        {
            // No change is allowed while the debugger works and the ICE device is connected.
            if (DebuggerService.IsDebuggerWorking && DeviceService.GetIceCondition () != Quaneno.USBClassLibrary.DeviceStatus.Disconnection)
            {
                return;
            }

            BreakPointsPad pad = Owner as BreakPointsPad;
            if (pad != null)
            {
                var rawListNodes = pad.ListAllNodes;
                if (!rawListNodes.Any ())
                {
                    return;
                }

                // For example, if the first folder is enabled, every folder and breakpoint becomes
                // disabled, and the reverse.
                var isEnable = rawListNodes[0].Content.IsEnable;

                // The root node is always have a child node, so don't check the root node
                for (int i = 0; i < rawListNodes.Count (); i++)
                {
                    var rootNodes = (BreakpointFolderNode)rawListNodes[i].Content;
                    rootNodes.IsEnable = !isEnable;

                    // Change the child node status
                    foreach (BreakpointValueNode node in rootNodes.ChildNodes.ToList ())
                    {
                        node.IsEnable = !isEnable;

                        // Check the nodes has the same address between root and child in order to change the right status at the same time
                        pad.CheckTheSameAddressBreakpointStatus ((BreakpointBookmark)node.Bookmark, node.IsEnable);

                        // Breakpoints sharing an address are synced before the bookmark itself is
                        // switched.
                        pad.ChangeBreakpointBookmarkEnable ((BreakpointBookmark)node.Bookmark, node.IsEnable);
                    }
                }
            }
            WorkbenchSingleton.MainForm.Refresh ();
        }
	}
}
