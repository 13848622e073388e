using System.IO;
using System.Linq;
using Miviria.TextEditor.Document;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.Debugging;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// One breakpoint in the breakpoints pad: its line and source text, or for a conditional
    /// breakpoint its number, and its condition.
    /// </summary>
    public class BreakpointValueNode : AbstractNode
    {
        public BreakpointValueNode(string condition, bool isEnable, SDBookmark bookmark)
        {
            Bookmark = bookmark;
            Condition = condition;
            IsEnable = isEnable;
            RefreshNode();
        }

        public SDBookmark Bookmark { get; private set; }

        /// <summary>
        /// Reads the breakpoint's line, source text and condition again.
        /// </summary>
        public void RefreshNode()
        {
            var breakpoint = Bookmark as BreakpointBookmark;
            if (breakpoint != null && breakpoint.Parameter != null)
            {
                Name = string.Format("#{0}", breakpoint.Parameter.BreakPointNumber);
                Condition = breakpoint.Condition;
                Text = string.Empty;
                LineSegment = null;
                return;
            }

            // The bookmark's line is 0-based.
            Name = string.Format("Line {0}: ", Bookmark.LineNumber + 1);
            string lineText = ReadLine(Bookmark.FileName, Bookmark.LineNumber);
            Text = lineText ?? string.Empty;
            LineSegment = lineText == null ? null : new LineSegment();
        }

        private static string ReadLine(string fileName, int lineNumber)
        {
            if (string.IsNullOrEmpty(fileName) || lineNumber < 0 || !File.Exists(fileName))
            {
                return null;
            }
            try
            {
                return File.ReadLines(fileName).Skip(lineNumber).FirstOrDefault();
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
