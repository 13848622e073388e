using System;
using Miviria.TextEditor.Document;

namespace Miviria.ValneBex.Bookmarks
{
    /// <summary>
    /// A bookmark of the workbench: a mark on a line of a file, kept by the BookmarkManager and,
    /// while the file is open, by its document too.
    /// </summary>
    public class SDBookmark : Bookmark
    {
        public SDBookmark(string fileName, IDocument document, int lineNumber, int columnNumber, bool isEnabled)
            : base(document, lineNumber, columnNumber, isEnabled)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Raised when the bookmark is moved to another document (the file was opened or closed).
        /// </summary>
        public event EventHandler DocumentChanged;

        public string FileName { get; set; }

        public override IDocument Document
        {
            get { return base.Document; }
            set
            {
                if (base.Document == value)
                {
                    return;
                }
                base.Document = value;
                EventHandler handler = DocumentChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Whether the bookmark pads list this bookmark.
        /// </summary>
        public virtual bool IsVisibleInBookmarkPad
        {
            get { return true; }
        }
    }
}
