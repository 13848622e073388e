/*
 * Exposes the one open editor through static members. LoadContent builds a
 * TextEditorDisplayBinding, opens the file and subscribes to its caret, breakpoint and chip-change
 * events, which are passed on through the static events here; CloseContent detaches those handlers
 * and drops the view. Section and option edits find code through RefactoringService, rewrite it
 * with CodeGenerator and wrap each batch in one undoable action on a TextEditorDocument. The
 * navigation helpers turn line and column pairs into offsets, scroll and select, and swallow any
 * exception. The caret and selection helpers read the identifier around a position on its line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace Quaneno.QCode.Wpf.Editor
{
    using Quaneno.CodeDom;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Refactor;
    using Quaneno.QCode.Wpf.Command;
    using Quaneno.QCode.Wpf.Service;

    class LayoutManager
    {
        public static event Action<ICSharpCode.AvalonEdit.TextEditor> OnCreateEditor;

        public static event Action<Caret> CaretPositionChanged;

        public static event Action<Breakpoint> BreakpointRemove;

        public static event Action<Breakpoint> BreakpointAdd;

        public static event Action<Breakpoint[]> BreakpointClear;

        /// <summary>
        /// Null whenever no content is loaded, so the null checks on it act as the closed-state
        /// guard.
        /// </summary>
        static TextEditor TextEditor => Content?.TextEdit;

        public static IContentView Content => ContentView;

        /// <summary>
        /// Set by LoadContent and cleared by CloseContent; it is the only view this class drives.
        /// </summary>
        static TextEditorDisplayBinding ContentView { get; set; }

        #region show editor

        /// <summary>
        /// Does nothing when no editor is open. Handlers are detached before Close so the view
        /// stops reporting here, then ContentView is nulled, which makes Content and TextEditor
        /// null.
        /// </summary>
        public static void CloseContent()
        {
            if (TextEditor != null)
            {
                ParserService.ClearParseInformation();
                ContentView.Caret.PositionChanged -= Caret_PositionChanged;
                ContentView.AddBreakpoint -= ContentView_AddBreakpoint;
                ContentView.RemoveBreakpoint -= ContentView_RemoveBreakpoint;
                ContentView.Close();
                ContentView = null;
                CodeBodySpecTree.CurrentChipChanged -= DoCodeBodySepcTreeCurrentChipChanged;
            }
        }

        /// <summary>
        /// Any previous ContentView is overwritten here, not closed; CloseContent is what detaches
        /// and closes it.
        /// </summary>
        public static void LoadContent(string fileName)
        {
            ContentView = new TextEditorDisplayBinding();
            ContentView.Open(fileName);
            InitializeTextEditor();
        }

        static void InitializeTextEditor()
        {
            OnCreateEditor?.Invoke(TextEditor);
            TextEditor.ClearAllBreakpoint();

            ContentView.Caret.PositionChanged += Caret_PositionChanged;
            CodeBodySpecTree.CurrentChipChanged += DoCodeBodySepcTreeCurrentChipChanged;

            // Applies highlighting for the chip that is already current, since the change event
            // only covers later changes.
            ChangeHighLightingMode();

            ContentView.AddBreakpoint += ContentView_AddBreakpoint;
            ContentView.RemoveBreakpoint += ContentView_RemoveBreakpoint;
            ContentView.OnClearBreakpoint += ContentView_OnClearBreakpoint;
        }

        static void Caret_PositionChanged(object sender, EventArgs e)
        {
            CaretPositionChanged?.Invoke(ContentView.Caret);
        }

        private static void ContentView_RemoveBreakpoint(Breakpoint obj)
        {
            BreakpointRemove?.Invoke(obj);
        }

        private static void ContentView_AddBreakpoint(Breakpoint obj)
        {
            BreakpointAdd?.Invoke(obj);
        }
        private static void ContentView_OnClearBreakpoint(Breakpoint[] obj)
        {
            BreakpointClear?.Invoke(obj);
        }

        static void ChangeHighLightingMode()
        {
            if (TextEditor != null && CodeBodySpecTree.CurrentChip != null)
            {
                HighLightFactory.ChangeHighLight(CodeBodySpecTree.CurrentChip);
            }
        }

        #endregion

        /// <summary>
        /// True while OnMainFormActivated runs, so a nested activation during the prompt returns at
        /// once.
        /// </summary>
        static Boolean ReloadLock { get; set; }

        /// <summary>
        /// When the file's write time on disk has changed, asks whether to reload. Yes reloads it,
        /// if it still exists, and reapplies highlighting. No records the new write time but marks
        /// the view dirty, so the same change is not asked about again and the editor text counts
        /// as unsaved.
        /// </summary>
        public static void OnMainFormActivated(IProject CurrentProject)
        {
            if (ContentView == null || ReloadLock) return;

            try
            {
                ReloadLock = true;
                if (ContentView.FileWasChanged)
                {
                    if (MessageService.Show("M0027", CurrentProject.FileName) == MessageBoxResult.Yes)
                    {
                        if (File.Exists(CurrentProject.FileName))
                        {
                            ContentView.Load(CurrentProject.FileName);
                            ChangeHighLightingMode();
                        }
                    }
                    else
                    {
                        ContentView.ResetLastWriteTime(CurrentProject.FileName, isDirty: true);
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception from the prompt or the load cannot leave
                // reloads blocked.
                ReloadLock = false;
            }
        }

        #region CodeBodySepcTree

        /// <summary>
        /// On a non-UI thread the method re-invokes itself through the dispatcher, which runs it
        /// synchronously on the UI thread, where the first branch applies.
        /// </summary>
        static void DoCodeBodySepcTreeCurrentChipChanged(ChipBody e)
        {
            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread)
            {
                ChangeHighLightingMode();
                return;
            }
            Application.Current.Dispatcher.Invoke(new Action<ChipBody>(DoCodeBodySepcTreeCurrentChipChanged), e);
        }
        #endregion

        #region section operate

        /// <summary>
        /// Null or empty values are skipped; other values are added with a slash prefix, so "x"
        /// becomes "/x".
        /// </summary>
        public static void AddArg(List<String> args, String arg)
        {
            if (String.IsNullOrEmpty(arg)) return;
            args.Add("/" + arg);
        }

        /// <summary>
        /// Rewrites the Option section from the given contents. If the section exists, an enabled
        /// item replaces its matching statement, a disabled item removes it, and an enabled item
        /// with no match is appended; disabled unmatched items are ignored. If there is no section,
        /// a new one holds only the enabled items. The result then goes to ReplaceSection.
        /// </summary>
        public static void ReplaceOptionStatements(params VariableAssignStatementContent[] contents)
        {
            String name = "Option";
            if (RefactoringService.FindSection(name, out CodeSection section))
            {
                foreach (VariableAssignStatementContent content in contents)
                {
                    if (RefactoringService.FindStatmentInSectionByName(section, content.Name, out CodeStatement statement))
                    {
                        if (content.Enable)
                        {
                            // Writing back at the same index keeps the option at its place in the
                            // section.
                            section.Statements[section.Statements.IndexOf(statement)] = (CodeStatement)CodeGenerator.CreateOption(content.Name, content.Value);
                        }
                        else
                        {
                            section.Statements.Remove(statement);
                        }
                    }
                    else
                    {
                        if (content.Enable)
                        {
                            section.Statements.Add((CodeStatement)CodeGenerator.CreateOption(content.Name, content.Value));
                        }
                    }
                }
            }
            else
            {
                section = CodeGenerator.CreateSection(name);
                foreach (VariableAssignStatementContent content in contents)
                {
                    if (content.Enable)
                    {
                        CodeStatement statement = CodeGenerator.CreateOption(content.Name, content.Value);
                        section.Statements.Add(statement);
                    }
                }
            }
            ReplaceSection(name, section);
        }


        public static void ReplaceSection(CodeSection section)
        {
            ReplaceSection(section.Name, section);
        }

        /// <summary>
        /// Replaces the text of the section found under sectionName with section, or inserts
        /// section as new code when none is found. The edit is one undoable action, and the view is
        /// refreshed after it.
        /// </summary>
        public static void ReplaceSection(String sectionName, CodeSection section)
        {
            TextEditorDocument doc = new TextEditorDocument(Content.Document);
            doc.StartUndoableAction();
            if (RefactoringService.FindSection(sectionName, out CodeSection oldSection))
            {
                CodeGenerator.ReplaceCodeFrom(doc, oldSection, section);
            }
            else
            {
                CodeGenerator.InsertCodeWithNewSection(doc, section);
            }
            doc.EndUndoableAction();
            doc.UpdateView();
        }

        /// <summary>
        /// Makes no change when the section is not found.
        /// </summary>
        public static void RemoveSection(String sectionName)
        {
            if (RefactoringService.FindSection(sectionName, out CodeSection section))
            {
                TextEditorDocument doc = new TextEditorDocument(Content.Document);
                doc.StartUndoableAction();
                CodeGenerator.RemoveCodeFrom(doc, section);
                doc.EndUndoableAction();
                doc.UpdateView();
            }
        }
        #region Complex Replace

        /// <summary>
        /// Items are copied and sorted by descending offset, so text nearer the end of the document
        /// is edited first and the offsets of earlier items stay valid. For offsets 120, 40 and
        /// 300, the items run as 300, 120, 40. Each Offset is read from the live document during
        /// the sort, before any edit. All edits form one undo step.
        /// </summary>
        public static void ComplexReplace(IEnumerable<IComplexReplaceItem> items)
        {
            TextEditorDocument document = new TextEditorDocument(Content.Document);
            List<IComplexReplaceItem> list = new List<IComplexReplaceItem>();
            foreach (IComplexReplaceItem item in items)
                list.Add(item);
            list.Sort(new ComplexReplaceItemComparer());

            document.StartUndoableAction();
            foreach (IComplexReplaceItem item in list)
                item.Execute(document);
            document.EndUndoableAction();

            document.UpdateView();
        }

        #endregion

        #endregion

        /// <summary>
        /// Each offset is that line's start offset plus the column, so a line starting at offset 40
        /// with column 5 gives 45. Any exception, such as one from a line number out of range, is
        /// swallowed.
        /// </summary>
        public static void JumpToSelection(Int32 StartLine, Int32 StartColumn, Int32 EndLine, Int32 EndColumn)
        {
            try
            {
                if (Content != null)
                {
                    Int32 start = Content.Document.GetLineByNumber(StartLine).Offset + StartColumn;
                    Int32 end = Content.Document.GetLineByNumber(EndLine).Offset + EndColumn;
                    Content.ScrollTo(StartLine, StartColumn);
                    Content.Selected(start, end);
                }
            }
            catch { }
        }

        public static void JumpToSelection(Int32 start, Int32 end)
        {
            try
            {
                if (Content != null)
                {
                    // The offset is turned into a line and column only for scrolling; the
                    // selection uses the raw offsets.
                    var loc = Content.Document.GetLocation(start);
                    Content.ScrollTo(loc.Line, loc.Column);
                    Content.Selected(start, end);
                }
            }
            catch { }
        }

       

        public static void JumpTo(Int32 line, Int32 column)
        {
            try
            {
                // Negative line or column values are ignored; other failures are swallowed.
                if (Content != null && line >= 0 && column >= 0)
                {
                    Content.Caret.Position = new TextViewPosition(line, column);
                    Content.ScrollTo(line, column);
                }
            }
            catch { }
        }

        public static void Focus()
        {
            try
            {
                TextEditor?.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Returns the identifier around the caret on its line, or an empty string when there is no
        /// editor. The caret column is 1-based, so the first loop walks left from the character
        /// before the caret and the second walks right from the character at it. For "abc def" with
        /// the caret at column 3, the left walk gives "ab" and the right walk adds "c", giving
        /// "abc".
        /// </summary>
        public static String GetCaretText()
        {
            TextArea textArea = TextEditor?.TextArea;
            if (textArea == null) return String.Empty;

            Caret caret = textArea.Caret;
            String line = textArea.Document.Lines[caret.Line - 1].Text;
            List<Char> txt = new List<Char>();
            for (Int32 i = caret.Column - 2; i >= 0; i--)
            {
                if (!IsIdChar(line[i])) break;
                txt.Insert(0, line[i]);
            }
            for (Int32 i = caret.Column - 1; i < line.Length; i++)
            {
                if (!IsIdChar(line[i])) break;
                txt.Add(line[i]);
            }
            return new String(txt.ToArray());
        }

        /// <summary>
        /// True when there is no editor, no selection or an empty one; comparing the nullable
        /// result with false treats null as true.
        /// </summary>
        public static Boolean NullSelection => TextEditor?.TextArea?.Selection?.IsEmpty != false;
        /// <summary>
        /// Does not return the selected text. Like GetCaretText, it returns the identifier around
        /// the selection's start position, or an empty string when nothing is selected.
        /// </summary>
        public static String GetSelectionText()
        {
            Selection selection = TextEditor?.TextArea?.Selection;
            if (selection?.IsEmpty != false) return String.Empty;

            String line = TextEditor.TextArea.Document.Lines[selection.StartPosition.Line - 1].Text;
            List<Char> txt = new List<Char>();
            for (Int32 i = selection.StartPosition.Column - 2; i >= 0; i--)
            {
                if (!IsIdChar(line[i])) break;
                txt.Insert(0, line[i]);
            }
            for (Int32 i = selection.StartPosition.Column - 1; i < line.Length; i++)
            {
                if (!IsIdChar(line[i])) break;
                txt.Add(line[i]);
            }
            return new String(txt.ToArray());
        }

        static Boolean IsIdChar(Char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
