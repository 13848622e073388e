/*
 * A condition evaluator that is true only when the active window shows a text editor with a file
 * name, and the first breakpoint at that file and caret line is enabled.
 */
using System;
using Miviria.Core;

namespace Debugger.AddIn
{
	public class IsActiveBreakpointCondition : IConditionEvaluator
	{
		#region IConditionEvaluator Members

		public bool IsValid(object caller, Condition condition)
		{
			// Returns false instead of reading further when there is no workbench or no active
			// window.
			if (Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench == null || Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow == null) {
				return false;
			}
			
			Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider provider = Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow.ActiveViewContent as Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider;
			if (provider == null) {
				return false;
			}
			
			// An editor without a file name, or with an empty one, cannot match a breakpoint, so
			// the result is false.
			if (String.IsNullOrEmpty(provider.TextEditorControl.FileName)) {
				return false;
			}
			
			Miviria.ValneBex.Debugging.BreakpointBookmark breakpoint = null;
			// Only the first breakpoint on the line counts. If a disabled one comes before an
			// enabled one, the result is still false.
			foreach (Miviria.ValneBex.Debugging.BreakpointBookmark bmp in Miviria.ValneBex.Debugging.DebuggerService.Breakpoints) {
				if (bmp.FileName == provider.TextEditorControl.FileName 
				    && bmp.LineNumber == provider.TextEditorControl.ActiveTextAreaControl.Caret.Line) 
				{
					breakpoint = bmp;
					break;
				}
			}
			return breakpoint != null && breakpoint.IsEnabled;
		}
		
		#endregion
	}
	
}
