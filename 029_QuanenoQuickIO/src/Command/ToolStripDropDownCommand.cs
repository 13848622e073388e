/*
 * Opens the context menu of a tool bar button directly below its image button. The command can run
 * only when the button has at least one menu item.
 */
using System.Windows.Controls.Primitives;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// The arrow beside a tool bar button: opens the button's menu below it.
    /// </summary>
    internal class ToolStripDropDownCommand : ICommands
    {
        private readonly ToolBarButton _button;

        internal ToolStripDropDownCommand(ToolBarButton button)
        {
            _button = button;
        }

        /// <summary>
        /// An empty item list disables the arrow, so no empty menu ever opens.
        /// </summary>
        public override bool CanExecute(object parameter) => _button.ContextMenuItem.Count != 0;

        public override void Execute(object parameter)
        {
            var menu = _button.ImageButton.ContextMenu;
            // A button without a context menu does nothing.
            if (menu == null)
                return;
            menu.PlacementTarget = _button.ImageButton;
            // The placement target and mode are set before IsOpen so the menu opens under the
            // button.
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
        }
    }
}
