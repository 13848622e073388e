using System.Windows.Forms;
using Miviria.ValneBex.Gui;

namespace Miviria.ValneBex.Bookmarks
{
    /// <summary>
    /// Base of the pads that list bookmarks: each has a tool bar and chooses the bookmarks it shows.
    /// </summary>
    public abstract class BookmarkPadBase : AbstractPadContent
    {
        protected abstract ToolStrip CreateToolStrip();

        protected abstract bool ShowBookmarkInThisPad(SDBookmark mark);
    }
}
