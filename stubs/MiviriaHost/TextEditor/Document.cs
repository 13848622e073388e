// Stand-in for the IDE host (not in this project): the document side of its text editor: a document
// with its bookmarks, the highlighted words of a line, and the brushes they are drawn with.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Miviria.TextEditor.Document
{
    public interface IDocument
    {
        DocumentBookmarkManager BookmarkManager { get; }
    }

    public class DefaultDocument : IDocument
    {
        private readonly DocumentBookmarkManager bookmarkManager;

        public DefaultDocument()
        {
            bookmarkManager = new DocumentBookmarkManager(this);
        }

        public DocumentBookmarkManager BookmarkManager
        {
            get { return bookmarkManager; }
        }
    }

    /// <summary>
    /// A mark on a line of a document (0-based line and column).
    /// </summary>
    public class Bookmark
    {
        public Bookmark(IDocument document, int lineNumber, int columnNumber, bool isEnabled)
        {
            Document = document;
            LineNumber = lineNumber;
            ColumnNumber = columnNumber;
            IsEnabled = isEnabled;
        }

        public virtual IDocument Document { get; set; }

        public virtual int LineNumber { get; set; }

        public virtual int ColumnNumber { get; set; }

        public virtual bool IsEnabled { get; set; }
    }

    /// <summary>
    /// The bookmarks of one document, kept in line order.
    /// </summary>
    public class DocumentBookmarkManager
    {
        private readonly List<Bookmark> marks = new List<Bookmark>();

        public DocumentBookmarkManager(IDocument document)
        {
            Document = document;
        }

        public IDocument Document { get; private set; }

        public IList<Bookmark> Marks
        {
            get { return marks.AsReadOnly(); }
        }

        public void AddMark(Bookmark mark)
        {
            int index = 0;
            while (index < marks.Count && marks[index].LineNumber <= mark.LineNumber)
            {
                index++;
            }
            marks.Insert(index, mark);
        }

        public void RemoveMark(Bookmark mark)
        {
            marks.Remove(mark);
        }

        /// <summary>
        /// The first accepted mark after the line, or the first accepted mark of the document when
        /// none follows; null when none is accepted.
        /// </summary>
        public Bookmark GetNextMark(int currentLine, Predicate<Bookmark> accept)
        {
            Bookmark first = null;
            foreach (Bookmark mark in marks)
            {
                if (!accept(mark))
                {
                    continue;
                }
                if (mark.LineNumber > currentLine)
                {
                    return mark;
                }
                if (first == null)
                {
                    first = mark;
                }
            }
            return first;
        }

        /// <summary>
        /// The last accepted mark before the line, or the last accepted mark of the document when
        /// none precedes; null when none is accepted.
        /// </summary>
        public Bookmark GetPrevMark(int currentLine, Predicate<Bookmark> accept)
        {
            Bookmark last = null;
            for (int i = marks.Count - 1; i >= 0; i--)
            {
                Bookmark mark = marks[i];
                if (!accept(mark))
                {
                    continue;
                }
                if (mark.LineNumber < currentLine)
                {
                    return mark;
                }
                if (last == null)
                {
                    last = mark;
                }
            }
            return last;
        }
    }

    public enum TextWordType
    {
        Word,
        Space,
        Tab
    }

    /// <summary>
    /// One highlighted word, space or tab of a line.
    /// </summary>
    public class TextWord
    {
        public TextWord(TextWordType type, string word, Color color, bool bold)
        {
            Type = type;
            Word = word;
            Color = color;
            Bold = bold;
        }

        public TextWordType Type { get; private set; }

        public string Word { get; private set; }

        public Color Color { get; private set; }

        public bool Bold { get; private set; }
    }

    /// <summary>
    /// One line of a document with its highlighted words (null until highlighted).
    /// </summary>
    public class LineSegment
    {
        public List<TextWord> Words { get; set; }

        public bool IsDeleted { get; set; }
    }
}

namespace Miviria.TextEditor
{
    /// <summary>
    /// One solid brush for each colour, shared by all drawing.
    /// </summary>
    public static class BrushRegistry
    {
        private static readonly Dictionary<Color, Brush> Brushes = new Dictionary<Color, Brush>();

        public static Brush GetBrush(Color color)
        {
            lock (Brushes)
            {
                Brush brush;
                if (!Brushes.TryGetValue(color, out brush))
                {
                    brush = new SolidBrush(color);
                    Brushes.Add(color, brush);
                }
                return brush;
            }
        }
    }
}
