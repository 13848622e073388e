using System.Windows.Forms;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A node with a context menu of its own.
    /// </summary>
    public interface IContextMenu
    {
        ContextMenuStrip GetContextMenu();
    }
}
