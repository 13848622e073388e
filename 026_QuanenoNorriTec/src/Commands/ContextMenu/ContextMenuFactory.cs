/*
 * Wraps the item array from ContextMenuItemFactory in a new ContextMenuStrip set to 9-point
 * regular Arial. Each call makes a fresh strip and font, and any other ContextMenuTypes value
 * returns null.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.NorriTec.Commands.ContextMenu
{
    public class ContextMenuFactory
    {
        /// <summary>
        /// Both cases differ only in the type they forward, so a new menu type needs a case here
        /// and a matching case in ContextMenuItemFactory, or it falls to the null default.
        /// </summary>
        public static System.Windows.Forms.ContextMenuStrip Create(object caller, ContextMenuTypes type)
        {
            switch (type)
            {
                case ContextMenuTypes.ActionEditContextMenu:
                    ContextMenuStrip actionEditContextMenu = new ContextMenuStrip() { Font = new Font("Arial", 9, FontStyle.Regular) };
                    actionEditContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, type));
                    return actionEditContextMenu;
                case ContextMenuTypes.SectionContextMenu:
                    ContextMenuStrip sectionContextMenu = new ContextMenuStrip() { Font = new Font("Arial", 9, FontStyle.Regular) };
                    sectionContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, type));
                    return sectionContextMenu;
                default:
                    return null;
            }
        }
    }
}
