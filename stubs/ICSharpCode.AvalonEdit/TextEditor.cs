// Stand-in for AvalonEdit's TextEditor control (ICSharpCode.AvalonEdit.TextEditor) in the editor's variant:
// a plain WPF control over a TextDocument with load and save, edit commands, breakpoints and the line of
// the execution arrow; it draws nothing of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// A caret position: line and column, both counted from 1.
    /// </summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public TextViewPosition(TextLocation location) : this(location.Line, location.Column)
        {
        }

        public int Line { get; set; }

        public int Column { get; set; }

        public TextLocation Location => new TextLocation(Line, Column);
    }

    public class TextEditor : Control
    {
        public TextEditor() : this(new TextDocument())
        {
        }

        public TextEditor(TextDocument document)
        {
            Document = document;
            TextArea = new TextArea(document);
            document.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
        }

        public event EventHandler TextChanged;

        public TextDocument Document { get; }

        public TextArea TextArea { get; }

        public string Text
        {
            get => Document.Text;
            // Setting Text here, as Load also does, only sets Document.Text, which keeps an undo
            // step for the old text and leaves the caret where it was. AvalonEdit's TextEditor
            // instead clears the undo stack and moves the caret to 0.
            set => Document.Text = value;
        }

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        public bool ShowLineNumbers { get; set; }

        public bool IsReadOnly { get; set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public BreakpointMargin BPMargin { get; } = new BreakpointMargin();

        public List<Breakpoint> Breakpoints { get; } = new List<Breakpoint>();

        /// <summary>
        /// Line of the execution arrow; 0 when none is shown.
        /// </summary>
        public int CurrentLineArrow { get; private set; }

        public int FirstVisibleLine { get; private set; } = 1;

        #region Load Save
        public void Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                Load(stream);
            }
        }

        public void Load(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding ?? Encoding.UTF8, true))
            {
                Document.Text = reader.ReadToEnd();
                Encoding = reader.CurrentEncoding;
            }
        }

        public void Save(string fileName)
        {
            File.WriteAllText(fileName, Document.Text, Encoding ?? Encoding.UTF8);
        }
        #endregion

        #region Edit
        public bool CanUndo => Document.CanUndo;

        public bool CanRedo => Document.CanRedo;

        public bool CanCut => !IsReadOnly && !TextArea.Selection.IsEmpty;

        /// <summary>
        /// With an empty selection, Copy and Cut do nothing here, where AvalonEdit by default
        /// copies or cuts the caret's whole line.
        /// </summary>
        public bool CanCopy => !TextArea.Selection.IsEmpty;

        public bool CanPaste => !IsReadOnly && Clipboard.ContainsText();

        public bool CanDelete => !IsReadOnly && !TextArea.Selection.IsEmpty;

        public bool CanSelectAll => Document.TextLength > 0;

        public bool Undo() => Document.Undo();

        public bool Redo() => Document.Redo();

        public void Cut()
        {
            if (!CanCut) return;
            Copy();
            Delete();
        }

        public void Copy()
        {
            if (CanCopy) Clipboard.SetText(TextArea.Selection.GetText());
        }

        public void Paste()
        {
            if (!CanPaste) return;
            TextArea.PerformTextInput(new System.Windows.Input.TextCompositionEventArgs(
                System.Windows.Input.Keyboard.PrimaryDevice,
                new System.Windows.Input.TextComposition(System.Windows.Input.InputManager.Current, this, Clipboard.GetText())));
        }

        public void Delete()
        {
            // With an empty selection Delete does nothing, where AvalonEdit's Delete removes the
            // character after the caret.
            if (!CanDelete) return;
            var segment = TextArea.Selection.SurroundingSegment;
            Document.Remove(segment.Offset, segment.Length);
            TextArea.Caret.Offset = segment.Offset;
            TextArea.Selection = Selection.Create(TextArea, segment.Offset, segment.Offset);
        }

        public void SelectAll()
        {
            TextArea.Selection = Selection.Create(TextArea, 0, Document.TextLength);
            TextArea.Caret.Offset = Document.TextLength;
        }

        public void Select(int start, int length)
        {
            TextArea.Selection = Selection.Create(TextArea, start, start + length);
            TextArea.Caret.Offset = start + length;
        }
        #endregion

        #region Breakpoints
        public bool ContainsBreakpoint(int line) => Breakpoints.Any(b => b.LineNumber == line);

        public void InsertBreakpoint(int line, BreakpointStatus status)
        {
            if (ContainsBreakpoint(line)) return;
            var breakpoint = new Breakpoint(line, status);
            Breakpoints.Add(breakpoint);
            BPMargin.RaiseAdd(breakpoint);
        }

        public void RemoveBreakpoint(int line)
        {
            foreach (var breakpoint in Breakpoints.Where(b => b.LineNumber == line).ToArray())
            {
                Breakpoints.Remove(breakpoint);
                BPMargin.RaiseRemove(breakpoint);
            }
        }

        /// <summary>
        /// Removes every breakpoint without raising the margin's events; false when there were none.
        /// </summary>
        public bool ClearAllBreakpoint()
        {
            if (Breakpoints.Count == 0) return false;
            Breakpoints.Clear();
            return true;
        }

        public void SetCurrentLineArrow(int line)
        {
            CurrentLineArrow = line;
        }

        public void ClearCurrentLineArrow()
        {
            CurrentLineArrow = 0;
        }
        #endregion

        public void ScrollToLine(int line)
        {
            FirstVisibleLine = Math.Max(1, line);
        }

        public void ScrollTo(int line, int column)
        {
            // The column is ignored and nothing moves on screen, where AvalonEdit also scrolls
            // sideways to bring the column into view.
            ScrollToLine(line);
        }
    }
}
