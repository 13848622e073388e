// Stand-in for the IDE host (not in this project): the edit actions of its text editor that the
// add-ins use: moving the caret to the next or previous accepted bookmark.
using System;
using Miviria.TextEditor.Document;

namespace Miviria.TextEditor.Actions
{
    public interface IEditAction
    {
        void Execute(TextArea textArea);
    }

    public class GotoNextBookmark : IEditAction
    {
        private readonly Predicate<Bookmark> predicate;

        public GotoNextBookmark(Predicate<Bookmark> predicate)
        {
            this.predicate = predicate;
        }

        public void Execute(TextArea textArea)
        {
            Bookmark mark = textArea.Document.BookmarkManager.GetNextMark(textArea.Caret.Line, predicate);
            if (mark != null)
            {
                textArea.Caret.Line = mark.LineNumber;
                textArea.Caret.Column = mark.ColumnNumber;
            }
        }
    }

    public class GotoPrevBookmark : IEditAction
    {
        private readonly Predicate<Bookmark> predicate;

        public GotoPrevBookmark(Predicate<Bookmark> predicate)
        {
            this.predicate = predicate;
        }

        public void Execute(TextArea textArea)
        {
            Bookmark mark = textArea.Document.BookmarkManager.GetPrevMark(textArea.Caret.Line, predicate);
            if (mark != null)
            {
                textArea.Caret.Line = mark.LineNumber;
                textArea.Caret.Column = mark.ColumnNumber;
            }
        }
    }
}
