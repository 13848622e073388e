/*
 * Lets worker threads append text and clickable links to a WPF RichTextBox. Every write goes
 * through the control's dispatcher with a synchronous Invoke, so the caller blocks until the
 * content is in the document. The constructor replaces the box's document with a private
 * FlowDocument and caches the two delegates used for that hand-off. Output then builds up in the
 * first paragraph of that document, which the first plain-text write creates.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Quaneno.Assembly.UI.Gui
{
    class ThreadSafeRichText
    {
        public ThreadSafeRichText(RichTextBox richText)
        {
            this.richText = richText;
            this.richText.Document = document;
            // Kept as typed delegates because Dispatcher.Invoke takes a Delegate plus an argument
            // array, and a method group cannot be passed there without a delegate type.
            writeTextCallback = DoWriteText;
            writeLinkCallback = DoWriteLink;
        }

        public void ScrollToEnd()
        {
            System.Action action = () => richText.ScrollToEnd();
            richText.Dispatcher.Invoke(action);
        }

        public void Write(string text, Brush foreground, int fontSize)
        {
            richText.Dispatcher.Invoke(writeTextCallback, text, foreground, fontSize);
        }

        public void WriteLine()
        {
            // A bare newline is written as a black 12-point run, the same size used for ordinary
            // log text.
            Write(System.Environment.NewLine, Brushes.Black, 12);
        }

        public void WriteLine(string text, Brush foreground, int fontSize)
        {
            Write(text + System.Environment.NewLine, foreground, fontSize);
        }

        public void WriteLink(string text, System.Action click)
        {
            richText.Dispatcher.Invoke(writeLinkCallback, text, click);
        }

        private void DoWriteLink(string text, System.Action click)
        {
            Run run = new Run(text);
            Hyperlink link = new Hyperlink(run);
            // The handler closes over click, so the caller's action runs on the UI thread whenever
            // the link is clicked.
            link.Click += (sender, e) => click();

            var para = document.Blocks.FirstBlock as Paragraph;
            para.Inlines.Add(link);
        }

        private void DoWriteText(string text, Brush foreground, int fontSize)
        {
            Run run = new Run(text);
            run.Foreground = foreground;
            run.FontSize = fontSize;

            // Only the first block is used, so all runs collect in one paragraph and line breaks
            // come from newline characters inside the run text. A new paragraph is added only
            // while the document has no paragraph yet.
            if (document.Blocks.FirstBlock is Paragraph)
            {
                var para = document.Blocks.FirstBlock as Paragraph;
                para.Inlines.Add(run);
            }
            else
            {
                document.Blocks.Add(new Paragraph(run));
            }
        }

        private delegate void writeTextDelegate(string text, Brush foreground, int fontSize);
        private delegate void writeLinkDelegate(string text, System.Action click);

        private readonly RichTextBox richText;
        private readonly FlowDocument document = new FlowDocument();
        private readonly writeLinkDelegate writeLinkCallback;
        private readonly writeTextDelegate writeTextCallback;
    }
}
