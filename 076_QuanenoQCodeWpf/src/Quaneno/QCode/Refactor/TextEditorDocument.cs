using System;
using ICSharpCode.AvalonEdit.Document;

namespace Quaneno.QCode.Refactor
{
    /// <summary>
    /// One line of a document: lines count from 1.
    /// </summary>
    public interface IDocumentLine
    {
        int LineNumber { get; }

        int Offset { get; }

        int Length { get; }

        string Text { get; }
    }

    /// <summary>
    /// The text that the refactoring edits: lines count from 1 and columns from 0, as in the
    /// locations the parser gives the code objects.
    /// </summary>
    public interface IDocument
    {
        string Text { get; }

        int TextLength { get; }

        int TotalNumberOfLines { get; }

        IDocumentLine GetLine(int lineNumber);

        int PositionToOffset(int line, int column);

        void Insert(int offset, string text);

        void Remove(int offset, int length);

        void Replace(int offset, int length, string text);

        /// <summary>
        /// The edits between StartUndoableAction and EndUndoableAction undo as one step.
        /// </summary>
        void StartUndoableAction();

        void EndUndoableAction();

        void UpdateView();
    }

    /// <summary>
    /// The refactoring document over an editor's text document.
    /// </summary>
    public class TextEditorDocument : IDocument
    {
        class Line : IDocumentLine
        {
            public Line(DocumentLine line)
            {
                LineNumber = line.LineNumber;
                Offset = line.Offset;
                Length = line.Length;
                Text = line.Text;
            }

            public int LineNumber { get; }

            public int Offset { get; }

            public int Length { get; }

            public string Text { get; }
        }

        public TextEditorDocument(TextDocument document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public TextDocument Document { get; }

        public string Text => Document.Text;

        public int TextLength => Document.TextLength;

        public int TotalNumberOfLines => Document.LineCount;

        public IDocumentLine GetLine(int lineNumber) => new Line(Document.GetLineByNumber(lineNumber));

        /// <summary>
        /// A column past the end of its line stops at the line's end.
        /// </summary>
        public int PositionToOffset(int line, int column)
        {
            var documentLine = Document.GetLineByNumber(line);
            return documentLine.Offset + Math.Max(0, Math.Min(column, documentLine.Length));
        }

        public void Insert(int offset, string text) => Document.Insert(offset, text);

        public void Remove(int offset, int length) => Document.Remove(offset, length);

        public void Replace(int offset, int length, string text) => Document.Replace(offset, length, text);

        public void StartUndoableAction() => Document.BeginUpdate();

        public void EndUndoableAction() => Document.EndUpdate();

        /// <summary>
        /// Nothing to redraw here: the edits went straight into the text document the editor shows.
        /// </summary>
        public void UpdateView()
        {
        }
    }
}
