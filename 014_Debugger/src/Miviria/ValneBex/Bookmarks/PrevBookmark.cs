using Miviria.TextEditor.Document;
using Miviria.ValneBex.Debugging;

namespace Miviria.ValneBex.Bookmarks
{
    /// <summary>
    /// The bookmark filters of the go-to-bookmark commands.
    /// </summary>
    public static class PrevBookmark
    {
        /// <summary>
        /// Accepts breakpoints only.
        /// </summary>
        public static bool AcceptOnlyBreakpoints(Bookmark mark)
        {
            return mark is BreakpointBookmark;
        }
    }
}
