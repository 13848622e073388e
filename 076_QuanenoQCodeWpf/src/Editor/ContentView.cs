/*
 * Interfaces for editor views built on AvalonEdit. ITextEditorControlProvider exposes only the
 * TextEditor. IContentView adds document, caret, selection, encoding, highlighting, breakpoint and
 * dirty-state access, plus file load and save and editing commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Windows.Media.Effects;

namespace Quaneno.QCode.Wpf.Editor
{
    interface ITextEditorControlProvider
    {
        ICSharpCode.AvalonEdit.TextEditor TextEdit { get; }
    }

    public interface IContentView
    {
        /// <summary>
        /// Raised when the view's dirty state changes; read the new value from IsDirty.
        /// </summary>
        event EventHandler DirtyChanged;

        event Action<ICSharpCode.AvalonEdit.Editing.Breakpoint> RemoveBreakpoint;

        event Action<ICSharpCode.AvalonEdit.Editing.Breakpoint> AddBreakpoint;

        ICSharpCode.AvalonEdit.Editing.Caret Caret { get; }

        ICSharpCode.AvalonEdit.TextEditor TextEdit { get; }

        ICSharpCode.AvalonEdit.Document.TextDocument Document { get; }

        ICSharpCode.AvalonEdit.Editing.Selection Selection { get; }

        System.Collections.Generic.List<ICSharpCode.AvalonEdit.Editing.Breakpoint> Breakpoints { get; }

        System.Text.Encoding Encoding { get; set; }

        ICSharpCode.AvalonEdit.Highlighting.IHighlightingDefinition SyntaxHighlighting { get; set; }

        bool IsDirty { get; }

        string FileName { get; set; }

        /// <summary>
        /// Each of these seven flags has a command method of the same name below, so callers can
        /// check a flag before calling its command.
        /// </summary>
        bool EnableUndo { get; }
        bool EnableRedo { get; }
        bool EnableCut { get; }
        bool EnableCopy { get; }
        bool EnablePaste { get; }
        bool EnableDelete { get; }
        bool EnableSelectAll { get; }

        void Undo();
        void Redo();
        void Cut();
        void Copy();
        void Paste();
        void Delete();

       
        void SelectAll();


        void CommentSelection();

        void UnCommentSelection();

        void Load(string fileName);

        void Save(string fileName);

        /// <summary>
        /// Sets up breakpoints from a list of BreakpointInfo entries.
        /// </summary>
        void InitilizeBreakpoint(IList<Utils.BreakpointInfo> list);

        void ToggleBreakpoint();

        /// <summary>
        /// Toggles the breakpoint at a given position, while the parameterless overload takes no
        /// position.
        /// </summary>
        void ToggleBreakpoint(int line, int column);

        void CancelArrow();

        /// <summary>
        /// Sets the arrow marker at a line; CancelArrow clears it.
        /// </summary>
        void ToggleArrow(int line);

        /// <summary>
        /// 定位选中的内容
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        void Selected(int start, int end);

        void ScrollTo(int line, int column);


        string GetSelectedText();

        void ClearBreakpoint();
    }

}
