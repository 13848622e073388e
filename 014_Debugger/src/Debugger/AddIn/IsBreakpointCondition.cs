/*
 * A condition evaluator that is true when any breakpoint, enabled or not, sits at the active
 * editor's file and caret line. It is false when no text editor with a file name is active.
 */
using System;
using Miviria.Core;

namespace Debugger.AddIn
{
	public class IsBreakpointCondition : IConditionEvaluator
	{
		#region IConditionEvaluator Members
		
		public bool IsValid(object caller, Condition condition)
		{
			if (Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench == null || Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow == null) {
				return false;
			}
			
			Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider provider = Miviria.ValneBex.Gui.WorkbenchSingleton.Workbench.ActiveWorkbenchWindow.ActiveViewContent as Miviria.ValneBex.DefaultEditor.Gui.Editor.ITextEditorControlProvider;
			if (provider == null) {
				return false;
			}
			
			// With no file name, the search is skipped and the result is false.
			if (String.IsNullOrEmpty(provider.TextEditorControl.FileName)) {
				return false;
			}


			// Returns at the first match, so the breakpoint's enabled state plays no part.
			foreach (Miviria.ValneBex.Debugging.BreakpointBookmark breakPoint in Miviria.ValneBex.Debugging.DebuggerService.Breakpoints) {
				if (breakPoint.FileName == provider.TextEditorControl.FileName 
				    && breakPoint.LineNumber == provider.TextEditorControl.ActiveTextAreaControl.Caret.Line) 
				{
					return true;
				}
			}
			return false;
		}
		
		#endregion
	}
}
