// Stand-in for AvalonEdit's document model (ICSharpCode.AvalonEdit.Document): the text of one file,
// with its lines, offsets and locations, and one level of grouped undo.
using System;
using System.Collections.Generic;
using System.Text;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    public class TextSegment : ISegment
    {
        public TextSegment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;
    }

    /// <summary>
    /// Line and column, both counted from 1.
    /// </summary>
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        public override string ToString() => string.Format("(Line {0}, Col {1})", Line, Column);
    }

    public interface IDocument
    {
        string Text { get; set; }

        int TextLength { get; }

        TextLocation GetLocation(int offset);

        int GetOffset(int line, int column);
    }

    /// <summary>
    /// One line of the document as it was when the line was asked for.
    /// </summary>
    public class DocumentLine : ISegment
    {
        internal DocumentLine(TextDocument document, int lineNumber, int offset, int length, int delimiterLength)
        {
            Document = document;
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }

        TextDocument Document { get; }

        public int LineNumber { get; }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;

        public int DelimiterLength { get; }

        public int TotalLength => Length + DelimiterLength;

        public string Text => Document.GetText(Offset, Length);
    }

    public class TextDocument : IDocument
    {
        readonly StringBuilder text = new StringBuilder();
        readonly Stack<string> undoStack = new Stack<string>();
        readonly Stack<string> redoStack = new Stack<string>();
        int updateLevel;

        public TextDocument()
        {
        }

        public TextDocument(string initialText)
        {
            text.Append(initialText ?? string.Empty);
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get => text.ToString();
            set
            {
                Record();
                text.Clear();
                text.Append(value ?? string.Empty);
                OnChanged();
            }
        }

        public int TextLength => text.Length;

        public int LineCount => Lines.Count;

        public IList<DocumentLine> Lines
        {
            get
            {
                var lines = new List<DocumentLine>();
                int start = 0;
                int number = 1;
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c == '\r' || c == '\n')
                    {
                        int delimiter = (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
                        lines.Add(new DocumentLine(this, number++, start, i - start, delimiter));
                        i += delimiter - 1;
                        start = i + 1;
                    }
                }
                lines.Add(new DocumentLine(this, number, start, text.Length - start, 0));
                return lines;
            }
        }

        public DocumentLine GetLineByNumber(int number)
        {
            var lines = Lines;
            if (number < 1 || number > lines.Count)
                throw new ArgumentOutOfRangeException(nameof(number));
            return lines[number - 1];
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            CheckOffset(offset);
            DocumentLine result = null;
            foreach (var line in Lines)
            {
                if (line.Offset > offset) break;
                result = line;
            }
            return result;
        }

        public TextLocation GetLocation(int offset)
        {
            var line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public int GetOffset(int line, int column)
        {
            var documentLine = GetLineByNumber(line);
            // A column past the end of the line stops at the line's end, as in AvalonEdit.
            if (column <= 0) return documentLine.Offset;
            if (column > documentLine.Length) return documentLine.EndOffset;
            return documentLine.Offset + column - 1;
        }

        public int GetOffset(TextLocation location) => GetOffset(location.Line, location.Column);

        public string GetText(int offset, int length)
        {
            CheckOffset(offset);
            CheckOffset(offset + length);
            return text.ToString(offset, length);
        }

        public string GetText(ISegment segment) => GetText(segment.Offset, segment.Length);

        public void Insert(int offset, string value)
        {
            Replace(offset, 0, value);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, string.Empty);
        }

        public void Replace(ISegment segment, string value)
        {
            Replace(segment.Offset, segment.Length, value);
        }

        public void Replace(int offset, int length, string value)
        {
            CheckOffset(offset);
            CheckOffset(offset + length);
            Record();
            text.Remove(offset, length);
            text.Insert(offset, value ?? string.Empty);
            OnChanged();
        }

        void CheckOffset(int offset)
        {
            if (offset < 0 || offset > text.Length)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + text.Length);
        }

        #region Undo

        /// <summary>
        /// Changes between BeginUpdate and EndUpdate are undone as one step.
        /// </summary>
        public void BeginUpdate()
        {
            if (updateLevel++ == 0)
                RecordAlways();
        }

        public void EndUpdate()
        {
            // This stub ignores an EndUpdate that has no open BeginUpdate, where AvalonEdit throws
            // InvalidOperationException.
            if (updateLevel > 0) updateLevel--;
        }

        void Record()
        {
            if (updateLevel == 0)
                RecordAlways();
        }

        void RecordAlways()
        {
            // Each undo step is a copy of the whole text, where AvalonEdit's UndoStack records the
            // changes themselves.
            undoStack.Push(text.ToString());
            redoStack.Clear();
        }

        public bool CanUndo => undoStack.Count > 0;

        public bool CanRedo => redoStack.Count > 0;

        public bool Undo()
        {
            if (!CanUndo) return false;
            redoStack.Push(text.ToString());
            SetWithoutRecord(undoStack.Pop());
            return true;
        }

        public bool Redo()
        {
            if (!CanRedo) return false;
            undoStack.Push(text.ToString());
            SetWithoutRecord(redoStack.Pop());
            return true;
        }

        void SetWithoutRecord(string value)
        {
            text.Clear();
            text.Append(value);
            OnChanged();
        }
        #endregion

        void OnChanged()
        {
            // TextChanged is raised after every change, even between BeginUpdate and EndUpdate,
            // where AvalonEdit raises it once when the outermost update ends.
            TextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
