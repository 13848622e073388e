// Stand-in for AvalonEdit's editing layer (ICSharpCode.AvalonEdit.Editing) in the editor's variant with
// breakpoints: text area, caret, selection and the breakpoint margin, kept as plain state over the document.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public enum BreakpointStatus
    {
        Normal,
        Disabled,
        Invalid,
    }

    /// <summary>
    /// A breakpoint on one line; Character is the column it was set at.
    /// </summary>
    public class Breakpoint
    {
        public Breakpoint(int lineNumber, BreakpointStatus status)
        {
            LineNumber = lineNumber;
            Status = status;
        }

        public int LineNumber { get; set; }

        public int Character { get; set; } = 1;

        public BreakpointStatus Status { get; set; }

        public bool CanToggle { get; set; } = true;
    }

    /// <summary>
    /// The margin where breakpoints are set by clicking; it reports each change.
    /// </summary>
    public class BreakpointMargin
    {
        public event Action<Breakpoint> OnAddBreakpoint;

        public event Action<Breakpoint> OnReomveBreakpoint;

        internal void RaiseAdd(Breakpoint breakpoint) => OnAddBreakpoint?.Invoke(breakpoint);

        internal void RaiseRemove(Breakpoint breakpoint) => OnReomveBreakpoint?.Invoke(breakpoint);
    }

    public class Caret
    {
        readonly TextArea textArea;
        /// <summary>
        /// Edits to the document never move this offset, unlike AvalonEdit's caret. It is only
        /// clamped to the current text length when it is read.
        /// </summary>
        int offset;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get => Math.Min(offset, textArea.Document.TextLength);
            set
            {
                if (offset != value)
                {
                    offset = value;
                    PositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public TextLocation Location => textArea.Document.GetLocation(Offset);

        public int Line
        {
            get => Location.Line;
            set => Offset = textArea.Document.GetOffset(value, Column);
        }

        public int Column
        {
            get => Location.Column;
            set => Offset = textArea.Document.GetOffset(Line, value);
        }

        public TextViewPosition Position
        {
            get => new TextViewPosition(Location);
            set => Offset = textArea.Document.GetOffset(value.Line, value.Column);
        }
    }

    public class Selection
    {
        readonly TextArea textArea;

        Selection(TextArea textArea, int startOffset, int endOffset)
        {
            this.textArea = textArea;
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        /// <summary>
        /// Both offsets stay as they were created, where AvalonEdit's text area updates its
        /// selection when the document changes.
        /// </summary>
        int StartOffset { get; }

        int EndOffset { get; }

        public static Selection Create(TextArea textArea, int startOffset, int endOffset)
        {
            return new Selection(textArea, startOffset, endOffset);
        }

        internal static Selection Empty(TextArea textArea) => new Selection(textArea, 0, 0);

        public bool IsEmpty => StartOffset == EndOffset;

        public int Length => Math.Abs(EndOffset - StartOffset);

        public TextViewPosition StartPosition => new TextViewPosition(textArea.Document.GetLocation(StartOffset));

        public TextViewPosition EndPosition => new TextViewPosition(textArea.Document.GetLocation(EndOffset));

        public ISegment SurroundingSegment => IsEmpty ? null : new TextSegment(Math.Min(StartOffset, EndOffset), Length);

        public IEnumerable<ISegment> Segments
        {
            get
            {
                if (!IsEmpty) yield return SurroundingSegment;
            }
        }

        public string GetText() => IsEmpty ? string.Empty : textArea.Document.GetText(SurroundingSegment);
    }

    public class TextArea : Control
    {
        Selection selection;

        public TextArea(TextDocument document)
        {
            Document = document;
            Caret = new Caret(this);
        }

        public TextDocument Document { get; internal set; }

        public Caret Caret { get; }

        public Selection Selection
        {
            get => selection ?? Selection.Empty(this);
            set => selection = value;
        }

        public bool OverstrikeMode { get; set; }

        public Brush BreakPointLineBrush { get; set; }

        public Pen BreakPointLineBorder { get; set; }

        public Brush BreakPointLineForeground { get; set; }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        /// <summary>
        /// Typing: raises TextEntering, replaces the selection (or inserts at the caret) and raises
        /// TextEntered, unless a handler of TextEntering marked the input handled.
        /// </summary>
        public void PerformTextInput(TextCompositionEventArgs e)
        {
            TextEntering?.Invoke(this, e);
            if (e.Handled) return;
            if (!Selection.IsEmpty)
            {
                var segment = Selection.SurroundingSegment;
                Document.Replace(segment, e.Text);
                Caret.Offset = segment.Offset + e.Text.Length;
                selection = null;
            }
            else
            {
                // OverstrikeMode is never read, so typed text is always inserted, where in that
                // mode AvalonEdit overwrites the character after the caret.
                int offset = Caret.Offset;
                Document.Insert(offset, e.Text);
                Caret.Offset = offset + e.Text.Length;
            }
            TextEntered?.Invoke(this, e);
        }
    }
}
