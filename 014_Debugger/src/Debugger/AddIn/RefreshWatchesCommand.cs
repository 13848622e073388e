/*
 * Refreshes the watch pad when that pad owns the command; any other owner is ignored.
 */
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
	/// <summary>
	/// Refreshes the watch pad.
	/// </summary>
	public class RefreshWatchesCommand : AbstractMenuCommand
	{
        public override void Run ()
        {
            WatchPad pad = Owner as WatchPad;

            if (pad != null)
            {
                pad.RefreshPad ();
            }
        }
	}
}
