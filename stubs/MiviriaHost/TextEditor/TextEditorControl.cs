// Stand-in for the IDE host (not in this project): its text editor control, reduced to the file it
// shows, its document and the caret of its text area.
using System.Windows.Forms;
using Miviria.TextEditor.Document;

namespace Miviria.TextEditor
{
    /// <summary>
    /// The caret (0-based line and column).
    /// </summary>
    public class Caret
    {
        public int Line { get; set; }

        public int Column { get; set; }
    }

    public class TextArea
    {
        public TextArea(IDocument document)
        {
            Document = document;
            Caret = new Caret();
        }

        public IDocument Document { get; private set; }

        public Caret Caret { get; private set; }
    }

    public class TextAreaControl
    {
        public TextAreaControl(IDocument document)
        {
            TextArea = new TextArea(document);
        }

        public TextArea TextArea { get; private set; }

        public Caret Caret
        {
            get { return TextArea.Caret; }
        }
    }

    public class TextEditorControl : UserControl
    {
        public TextEditorControl()
        {
            Document = new DefaultDocument();
            ActiveTextAreaControl = new TextAreaControl(Document);
        }

        public string FileName { get; set; }

        public IDocument Document { get; private set; }

        public TextAreaControl ActiveTextAreaControl { get; private set; }
    }
}
