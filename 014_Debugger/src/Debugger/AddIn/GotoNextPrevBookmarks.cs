using System;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.DefaultEditor.Commands;
using Miviria.TextEditor.Actions;
using Miviria.TextEditor.Document;

namespace Debugger.AddIn
{
	/// <summary>
	/// Goes to the next breakpoint.
	/// </summary>
	public class GotoNext : AbstractEditActionMenuCommand
	{
		public override IEditAction EditAction {
			get {
				// Both directions share the PrevBookmark filter, so only breakpoints are visited
				// and other bookmarks are skipped. A new action is built on each access.
				return new GotoNextBookmark(new Predicate<Bookmark>(PrevBookmark.AcceptOnlyBreakpoints));
			}
		}
	}
	
	/// <summary>
	/// Goes to the previous breakpoint.
	/// </summary>
	public class GotoPrev : AbstractEditActionMenuCommand
	{
		public override IEditAction EditAction {
			get {
				return new GotoPrevBookmark(new Predicate<Bookmark>(PrevBookmark.AcceptOnlyBreakpoints));
			}
		}
	}
}
