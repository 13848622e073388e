// Stand-in for the IDE host (not in this project): the default editor's contract and the base of the
// commands that run a text editor action on the active editor.
using Miviria.Core;
using Miviria.TextEditor;
using Miviria.TextEditor.Actions;
using Miviria.ValneBex.DefaultEditor.Gui.Editor;
using Miviria.ValneBex.Gui;

namespace Miviria.ValneBex.DefaultEditor.Gui.Editor
{
    /// <summary>
    /// A view content that shows a text editor.
    /// </summary>
    public interface ITextEditorControlProvider
    {
        TextEditorControl TextEditorControl { get; }
    }
}

namespace Miviria.ValneBex.DefaultEditor.Commands
{
    /// <summary>
    /// Runs EditAction on the text area of the active editor; does nothing without one.
    /// </summary>
    public abstract class AbstractEditActionMenuCommand : AbstractMenuCommand
    {
        public abstract IEditAction EditAction { get; }

        public override void Run()
        {
            IWorkbenchWindow window = WorkbenchSingleton.Workbench == null ? null : WorkbenchSingleton.Workbench.ActiveWorkbenchWindow;
            var provider = window == null ? null : window.ActiveViewContent as ITextEditorControlProvider;
            if (provider == null)
            {
                return;
            }
            EditAction.Execute(provider.TextEditorControl.ActiveTextAreaControl.TextArea);
        }
    }
}
