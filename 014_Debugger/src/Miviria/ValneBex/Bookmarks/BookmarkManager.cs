using System;
using System.Collections.Generic;
using Miviria.ValneBex.Debugging;

namespace Miviria.ValneBex.Bookmarks
{
    public class BookmarkEventArgs : EventArgs
    {
        public BookmarkEventArgs(SDBookmark bookmark)
        {
            Bookmark = bookmark;
        }

        public SDBookmark Bookmark { get; private set; }
    }

    /// <summary>
    /// The bookmarks of all files, in the order they were added; the bookmark pads follow Added and
    /// Removed.
    /// </summary>
    public static class BookmarkManager
    {
        private static readonly List<SDBookmark> bookmarks = new List<SDBookmark>();

        public static event EventHandler<BookmarkEventArgs> Added;

        public static event EventHandler<BookmarkEventArgs> Removed;

        public static IList<SDBookmark> Bookmarks
        {
            get { return bookmarks.AsReadOnly(); }
        }

        /// <summary>
        /// Adds a bookmark not yet kept and raises Added.
        /// </summary>
        public static void AddMark(SDBookmark bookmark)
        {
            if (bookmark == null || bookmarks.Contains(bookmark))
            {
                return;
            }
            bookmarks.Add(bookmark);
            EventHandler<BookmarkEventArgs> handler = Added;
            if (handler != null)
            {
                handler(null, new BookmarkEventArgs(bookmark));
            }
        }

        /// <summary>
        /// Removes a kept bookmark and raises Removed.
        /// </summary>
        public static void RemoveMark(SDBookmark bookmark)
        {
            if (!bookmarks.Remove(bookmark))
            {
                return;
            }
            EventHandler<BookmarkEventArgs> handler = Removed;
            if (handler != null)
            {
                handler(null, new BookmarkEventArgs(bookmark));
            }
        }

        /// <summary>
        /// The number of conditional breakpoints (breakpoints with a parameter), register ones
        /// included.
        /// </summary>
        public static int GetConditionalBreakpointNumber()
        {
            int count = 0;
            foreach (SDBookmark bookmark in bookmarks)
            {
                var breakpoint = bookmark as BreakpointBookmark;
                if (breakpoint != null && breakpoint.Parameter != null)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The number of register conditional breakpoints: those that name a register in their
        /// display string.
        /// </summary>
        public static int GetRegisterConditionalBreakpointNumber()
        {
            int count = 0;
            foreach (SDBookmark bookmark in bookmarks)
            {
                var breakpoint = bookmark as BreakpointBookmark;
                if (breakpoint != null && breakpoint.Parameter != null && !string.IsNullOrEmpty(breakpoint.Parameter.DisplayString))
                {
                    count++;
                }
            }
            return count;
        }
    }
}
