/*
 * Enables the breakpoint at the caret in the active text editor, mirroring
 * DisableBreakpointMenuCommand.
 */
using Miviria.Core;

namespace Debugger.AddIn
{
	public class EnableBreakpointMenuCommand : AbstractMenuCommand
	{
		#region AbstractMenuCommand overrides

		public override void Run()
		{
			Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider provider = Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow.ActiveViewContent as Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider;
			Miviria.ValneBex.Debugging.BreakpointBookmark breakpoint = null;
			// A match needs the same file name and caret line. Only the first match is enabled;
			// any others on that line are left as they are.
			foreach (Miviria.ValneBex.Debugging.BreakpointBookmark bmp in Miviria.ValneBex.Debugging.DebuggerService.Breakpoints) {
				if (bmp.FileName == provider.TextEditorControl.FileName 
				    && bmp.LineNumber == provider.TextEditorControl.ActiveTextAreaControl.Caret.Line) 
				{
					breakpoint = bmp;
					break;
				}
			}
			
			// If no breakpoint is at the caret, nothing changes.
			if (breakpoint != null) {
				breakpoint.IsEnabled = true;
			}
		}
		
		#endregion
	}
	
}
