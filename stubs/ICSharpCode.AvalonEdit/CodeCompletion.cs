// Stand-in for AvalonEdit's completion popups (ICSharpCode.AvalonEdit.CodeCompletion): plain windows over
// a text area.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        ImageSource Image { get; }

        string Text { get; }

        object Content { get; }

        object Description { get; }

        double Priority { get; }

        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    public class CompletionList
    {
        public IList<ICompletionData> CompletionData { get; } = new List<ICompletionData>();

        public ICompletionData SelectedItem { get; set; }
    }

    public abstract class CompletionWindowBase : Window
    {
        protected CompletionWindowBase(TextArea textArea)
        {
            TextArea = textArea;
            StartOffset = EndOffset = textArea.Caret.Offset;
        }

        public TextArea TextArea { get; }

        /// <summary>
        /// The typed text that the chosen item replaces.
        /// </summary>
        public int StartOffset { get; set; }

        public int EndOffset { get; set; }
    }

    public class CompletionWindow : CompletionWindowBase
    {
        /// <summary>
        /// Unlike AvalonEdit's window, this one only holds its list: it never filters it as you
        /// type, inserts the chosen item or closes itself.
        /// </summary>
        public CompletionWindow(TextArea textArea) : base(textArea)
        {
        }

        public CompletionList CompletionList { get; } = new CompletionList();
    }

    public class InsightWindow : CompletionWindowBase
    {
        public InsightWindow(TextArea textArea) : base(textArea)
        {
        }
    }
}
