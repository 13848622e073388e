// Stand-in for the IDE host (not in this project): opens a position of a file that the workbench
// shows in a text editor.
using Miviria.ValneBex.DefaultEditor.Gui.Editor;
using Miviria.ValneBex.Gui;

namespace Miviria.ValneBex
{
    public static class FileService
    {
        /// <summary>
        /// Makes the editor that shows the file the active content and puts its caret on the line
        /// and column (0-based); returns null when no editor shows the file.
        /// </summary>
        public static object JumpToFilePosition(string fileName, int line, int column)
        {
            var workbench = WorkbenchSingleton.Workbench as DefaultWorkbench;
            if (workbench == null)
            {
                return null;
            }
            foreach (object content in workbench.ViewContents)
            {
                var provider = content as ITextEditorControlProvider;
                if (provider != null && string.Equals(provider.TextEditorControl.FileName, fileName, System.StringComparison.OrdinalIgnoreCase))
                {
                    workbench.ShowView(content);
                    provider.TextEditorControl.ActiveTextAreaControl.Caret.Line = line;
                    provider.TextEditorControl.ActiveTextAreaControl.Caret.Column = column;
                    return content;
                }
            }
            return null;
        }
    }
}
