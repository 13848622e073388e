/*
 * Wraps one AvalonEdit TextEditor as the editable, parseable view of a single file. Open creates
 * the editor, wires completion and text events, loads the file and seeds a text hash. After that,
 * a text change sets IsDirty when the hash differs, and loads and saves clear the flag while
 * recording the file's write time, so FileWasChanged can spot writes made outside the editor.
 * Edit, comment and breakpoint commands act directly on the editor, and margin breakpoint events
 * reach AddBreakpoint and RemoveBreakpoint once InitilizeBreakpoint attaches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.QCode.Wpf.Editor
{
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Parser;
    using Quaneno.QCode.Wpf.Service.Completion;
    using Quaneno.QCode.Wpf.Utils;

    class TextEditorDisplayBinding : IContentView, IParseableContent, ITextEditorControlProvider
    {
        /// <summary>
        /// Backing field for IsDirty; change it only through the property so that DirtyChanged
        /// fires.
        /// </summary>
        bool _isDirty;
        public TextEditor TextEdit { get; private set; }
        public Caret Caret => TextEdit?.TextArea.Caret;
        public TextDocument Document => TextEdit?.Document;
        public ICSharpCode.AvalonEdit.Editing.Selection Selection => TextEdit?.TextArea.Selection;

        /// <summary>
        /// Joins the selection segments in order with no separator, so the lines of a rectangular
        /// selection run together; the result is empty when there is no editor.
        /// </summary>
        public String GetSelectedText()
        {
            String selectedText = String.Empty;
            if (Selection != null)
            {
                foreach (var segment in TextEdit.TextArea.Selection.Segments)
                {
                    selectedText += TextEdit.Document.GetText(segment);
                }
            }
            return selectedText;
        }

        /// <summary>
        /// Returns a new empty list when no editor exists, so additions to it are not kept.
        /// </summary>
        public List<Breakpoint> Breakpoints
        {
            get
            {
                if (TextEdit != null) return TextEdit.Breakpoints;
                return new List<Breakpoint>();
            }
        }
        //Texteditor Option
        void CreateTextEdit()
        {
            TextEdit = new TextEditor
            {
                ShowLineNumbers = true,
                FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                FontSize = 14,
            };
            this.TextEdit.TextArea.OverstrikeMode = false;
            TextEdit.TextArea.BreakPointLineBrush = System.Windows.Media.Brushes.IndianRed;//行高亮背景
            TextEdit.TextArea.BreakPointLineBorder = new System.Windows.Media.Pen(System.Windows.Media.Brushes.IndianRed, 1);//边框
            TextEdit.TextArea.BreakPointLineForeground = System.Windows.Media.Brushes.White;//文字颜色

            Completion = new CompletionService();

            // Text changes drive the dirty flag; the text-area events feed the completion service.
            TextEdit.TextChanged += TextEdit_TextChanged;
            TextEdit.TextArea.TextEntering += TextArea_TextEntering;
            TextEdit.TextArea.TextEntered += TextArea_TextEntered;
            TextEdit.TextArea.KeyUp += TextArea_KeyUp;
        }

        #region LoadSaveCSFile
        /// <summary>
        /// Setting a different encoding reloads the file from disk in that encoding when FileName
        /// exists, which replaces the current text and clears IsDirty. Setting the same value does
        /// nothing.
        /// </summary>
        public Encoding Encoding
        {
            get { return TextEdit?.Encoding; }
            set
            {
                if (TextEdit.Encoding != value)
                {
                    TextEdit.Encoding = value;
                    if (!String.IsNullOrEmpty(FileName) && File.Exists(FileName))
                    {
                        this.Load(FileName);
                    }
                }
            }
        }
        /// <summary>
        /// Creates the editor, so it must run before the members that use TextEdit. The hash is
        /// taken after loading, so the loaded text counts as clean.
        /// </summary>
        public void Open(string fileName)
        {
            CreateTextEdit();
            TextEdit.Encoding = Encoding.UTF8;
            FileName = fileName;
            Load(fileName);
            Hash = TextEdit.Text.GetHashCode();
        }

        private void BPMargin_OnReomveBreakpoint(Breakpoint obj)
        {
            RemoveBreakpoint?.Invoke(obj);

        }

        private void BPMargin_OnAddBreakpoint(Breakpoint obj)
        {
            AddBreakpoint?.Invoke(obj);
        }

        #endregion

        #region Completion Features
        /// <summary>
        /// Set to null in Close, after which the null-conditional calls in the handlers do nothing.
        /// </summary>
        private CompletionService Completion { get; set; }

        private void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            Completion?.OnTextEntering(e);
        }

        private void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            Completion?.OnTextEntered(e, TextEdit.TextArea);
        }

        private void TextArea_KeyUp(object sender, KeyEventArgs e)
        {
            Completion?.OnKeyUp(e, TextEdit.TextArea);
        }
        #endregion
        int Hash { get; set; }

        /// <summary>
        /// Only ever sets IsDirty to true. Typing a character and undoing it changes the hash twice
        /// and leaves the view dirty; only Load and Save clear the flag.
        /// </summary>
        private void TextEdit_TextChanged(object sender, EventArgs e)
        {
            int hash = TextEdit.Text.GetHashCode();
            if (Hash != hash)
            {
                IsDirty = true;
                Hash = hash;
            }

        }

        #region Close

        /// <summary>
        /// Drops the completion service and detaches the text and breakpoint-margin handlers; the
        /// editor itself stays in TextEdit.
        /// </summary>
        public void Close()
        {
            this.Completion = null;

            TextEdit.TextArea.TextEntering -= TextArea_TextEntering;
            TextEdit.TextArea.TextEntered -= TextArea_TextEntered;
            TextEdit.TextChanged -= TextEdit_TextChanged;

            TextEdit.BPMargin.OnAddBreakpoint -= BPMargin_OnAddBreakpoint;
            TextEdit.BPMargin.OnReomveBreakpoint -= BPMargin_OnReomveBreakpoint;
        }
        #endregion

        #region Breakpoint


        public event Action<Breakpoint> RemoveBreakpoint;

        public event Action<Breakpoint> AddBreakpoint;

        public event Action<Breakpoint[]> OnClearBreakpoint;
        #endregion

        #region Edit
        public Boolean EnableUndo => TextEdit?.CanUndo ?? false;
        public Boolean EnableRedo => TextEdit?.CanRedo ?? false;
        public Boolean EnableCut => TextEdit?.CanCut ?? false;
        public Boolean EnableCopy => TextEdit?.CanCopy ?? false;
        public Boolean EnablePaste => TextEdit?.CanPaste ?? false;
        public Boolean EnableDelete => TextEdit?.CanDelete ?? false;
        public Boolean EnableSelectAll => TextEdit?.CanSelectAll ?? false;

        public void Undo()
        {
            TextEdit.Undo();
        }

        public void Redo()
        {
            TextEdit.Redo();
        }

        public void Cut()
        {
            TextEdit.Cut();
        }

        public void Copy()
        {
            TextEdit.Copy();
        }

        public void Paste()
        {
            TextEdit.Paste();
        }

        public void Delete()
        {
            TextEdit.Delete();
        }
        public void SelectAll()
        {
            TextEdit.SelectAll();
        }

        public void CommentSelection()
        {
            if (!TextEdit.TextArea.Selection.IsEmpty)
            {
                int line = TextEdit.TextArea.Selection.StartPosition.Line;
                CommentLine(line);
                while (line != TextEdit.TextArea.Selection.EndPosition.Line)
                {
                    if (line > TextEdit.TextArea.Selection.EndPosition.Line)
                        line--;
                    else
                        line++;
                    CommentLine(line);
                }
            }
            else
            {
                CommentLine(TextEdit.TextArea.Caret.Line);
            }
        }

        public void CommentLine(int num)
        {
            var line = TextEdit.Document.GetLineByNumber(num);
            // The marker goes at the very start of the line, before any indentation.
            TextEdit.Document.Insert(line.Offset, ";");
        }

        /// <summary>
        /// Walks the same line range as CommentSelection and removes at most one marker per line.
        /// </summary>
        public void UnCommentSelection()
        {
            if (!TextEdit.TextArea.Selection.IsEmpty)
            {
                int line = TextEdit.TextArea.Selection.StartPosition.Line;
                UnCommentLine(line);
                while (line != TextEdit.TextArea.Selection.EndPosition.Line)
                {
                    if (line > TextEdit.TextArea.Selection.EndPosition.Line)
                        line--;
                    else
                        line++;
                    UnCommentLine(line);
                }
            }
            else
            {
                UnCommentLine(TextEdit.TextArea.Caret.Line);
            }
        }
        public void UnCommentLine(int num)
        {
            var line = TextEdit.Document.GetLineByNumber(num);
            var text = TextEdit.Document.GetText(line);
            // Only the first ';' is removed, and only when it is the first non-blank character, so
            // "  ;;x" becomes "  ;x". Lines without a leading marker are left alone.
            if (text.Trim().StartsWith(";"))
                TextEdit.Document.Remove(line.Offset + text.IndexOf(";"), ";".Length);

        }
        /// <summary>
        /// Adds a Normal breakpoint on the caret line, or removes the one already there.
        /// </summary>
        public void ToggleBreakpoint()
        {
            if (!TextEdit.ContainsBreakpoint(TextEdit.TextArea.Caret.Line))
            {
                TextEdit.InsertBreakpoint(TextEdit.TextArea.Caret.Line, BreakpointStatus.Normal);
            }
            else
            {
                TextEdit.RemoveBreakpoint(TextEdit.TextArea.Caret.Line);
            }
        }

        /// <summary>
        /// Always inserts a Normal breakpoint on the given line and never removes one.
        /// </summary>
        public void ToggleBreakpoint(int line, int column)
        {
            TextEdit.InsertBreakpoint(line, BreakpointStatus.Normal);
        }

        public void ClearBreakpoint()
        {
            if (TextEdit?.Breakpoints.Count > 0)
            {
                // Copied before clearing so listeners receive the breakpoints that were removed;
                // the event is raised only when the clear reports success.
                var breaks = TextEdit.Breakpoints.ToArray();
                if (TextEdit.ClearAllBreakpoint())
                {
                    OnClearBreakpoint?.Invoke(breaks);
                }
            }
        }

        /// <summary>
        /// Marks the given line with the current-line arrow and scrolls it into view.
        /// </summary>
        public void ToggleArrow(int line)
        {
            TextEdit.SetCurrentLineArrow(line);
            TextEdit.ScrollToLine(line);
        }

        public void CancelArrow()
        {
            TextEdit.ClearCurrentLineArrow();
        }
        #endregion

        #region Load Save

        /// <summary>
        /// Does nothing when there is no editor. It always writes UTF-8, then records the new write
        /// time and clears IsDirty, so the save is not later seen as an outside change.
        /// </summary>
        public void Save(string fileName)
        {
            if (TextEdit != null)
            {
                TextEdit.Encoding = Encoding.UTF8;
                TextEdit.Save(fileName);
                ResetLastWriteTime(fileName, false);
                FileName = fileName;
            }
        }

        //Load File to texteditor
        public void Load(string fileName)
        {
            // IsDirty is cleared after the load and the write-time reset, so the loaded text ends
            // up clean whatever the text-change handler did during the load.
            TextEdit.Load(fileName);
            ResetLastWriteTime(fileName, false);
            IsDirty = false;
        }
        #endregion

        /// <summary>
        /// Saved breakpoints are inserted before the margin add and remove handlers are attached.
        /// After this, margin changes are forwarded through AddBreakpoint and RemoveBreakpoint.
        /// </summary>
        public void InitilizeBreakpoint(IList<BreakpointInfo> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (var l in list)
                {
                    ToggleBreakpoint(l.Line, l.Column);
                }
            }

            TextEdit.BPMargin.OnAddBreakpoint += BPMargin_OnAddBreakpoint;
            TextEdit.BPMargin.OnReomveBreakpoint += BPMargin_OnReomveBreakpoint;
        }

        #region IsDirty
        /// <summary>
        /// DirtyChanged fires only when the value really changes, with a null sender.
        /// </summary>
        public Boolean IsDirty
        {
            get => _isDirty;
            private set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    DirtyChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DirtyChanged;
        #endregion

        #region WasChanged

        /// <summary>
        /// True when the file exists and its write time differs from the one recorded at the last
        /// load, save or reset. A missing file reads as unchanged.
        /// </summary>
        public Boolean FileWasChanged
        {
            get
            {
                if (File.Exists(FileName))
                {
                    return LastWriteTime.CompareTo(File.GetLastWriteTime(FileName)) != 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Records the file's current write time, so FileWasChanged reads false until the next
        /// outside write, and sets IsDirty to the given value.
        /// </summary>
        public void ResetLastWriteTime(String fileName, Boolean isDirty)
        {
            LastWriteTime = File.GetLastWriteTime(fileName);
            IsDirty = isDirty;
        }

        private DateTime LastWriteTime { get; set; }
        #endregion

        #region IParseContent

        public String FileName { get; set; }

        public String ParseableContentName => FileName;

        public String ParseableText => TextEdit?.Text;
        #endregion

        #region Editor operation

        /// <summary>
        /// Moves the caret to end before setting the selection from start to end; ignored when
        /// there is no editor.
        /// </summary>
        public void Selected(Int32 start, Int32 end)
        {
            if (TextEdit != null)
            {
                TextEdit.TextArea.Caret.Offset = end;
                TextEdit.TextArea.Selection = Selection.Create(TextEdit.TextArea, start, end);
            }
        }


        public void ScrollTo(Int32 line, Int32 column)
        {
            TextEdit?.ScrollTo(line, column);
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get => TextEdit?.SyntaxHighlighting;
            set { if (TextEdit != null)TextEdit.SyntaxHighlighting = value; }
        }
        #endregion
    }
}
