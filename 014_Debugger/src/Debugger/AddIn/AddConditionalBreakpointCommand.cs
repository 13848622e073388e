/*
 * Opens the conditional-breakpoint dialog from the breakpoints pad. The dialog's two flags are
 * chosen from three inputs: the conditional breakpoint count, the register conditional breakpoint
 * count, and whether the startup project's body name contains "ny6" in any letter case. When the
 * count has reached the project maximum, an error is shown instead, unless the body is ny6 with no
 * register breakpoint yet.
 */
using System;
using Miviria.Core;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;
using Miviria.ValneBex.Project;
using System.Windows.Forms;

namespace Debugger.AddIn
{
	public class AddConditionalBreakpointCommand : AbstractMenuCommand
	{
        public override void Run ()
        {
            if (Owner is BreakPointsPad)
            {
                int conditionalBreakNumber = BookmarkManager.GetConditionalBreakpointNumber ();
                int registerBreakPointNumber = BookmarkManager.GetRegisterConditionalBreakpointNumber ();
                string bodyName = ProjectService.GetBodyName (ProjectService.OpenSolution.StartupProject);

                // The limit is reached when the count is at least the maximum. With a maximum of
                // 4, a count of 4 takes this branch and a count of 3 does not.
                if (conditionalBreakNumber > ProjectService.GetMaxConditionalBpNumber () - 1)
                {
                    if (bodyName.ToLower ().Contains ("ny6") && registerBreakPointNumber == 0)
                    {
                        ConditionalBreakpointDialog.ShowSingleInstance (bodyName, true, false);
                        return;
                    }
                    MessageService.ShowError (
                    string.Format (MessageService.GetMessageString ("E0067"), ProjectService.GetMaxConditionalBpNumber ()));
                    return;
                }
                else
                {
                    // Below the limit, an ny6 body with exactly one register breakpoint opens the
                    // dialog with the third flag set. Any other case falls through to the plain
                    // dialog.
                    if (bodyName.ToLower ().Contains ("ny6") && registerBreakPointNumber == 1)
                    {
                        ConditionalBreakpointDialog.ShowSingleInstance (bodyName, false, true);
                        return;
                    }
                }
                ConditionalBreakpointDialog.ShowSingleInstance (bodyName, false, false);
            }
        }
	}
}
