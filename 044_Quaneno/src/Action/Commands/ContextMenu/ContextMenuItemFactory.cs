/*
 * Supplies the item array behind each context menu. For a given kind it builds MenuCommand items,
 * each pairing the caller with a MenuCommandType and a caption, and adds separators where groups
 * split. ContextMenuFactory adds these arrays to its strips, with kind and caller passed straight
 * through. Only the pins-manager kind has icons, read from resources embedded in the assembly;
 * every other item gets a null image. An unlisted kind returns null.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Quaneno.Action.Commands.Menu;

namespace Quaneno.Action.Commands.ContextMenu
{
    /// <summary>
    /// 快捷菜单项工厂。
    /// </summary>
    public class ContextMenuItemFactory
    {
        /// <summary>
        /// 创建快捷菜单项。
        /// </summary>
        /// <param name="caller">呼叫者</param>
        /// <param name="type">类型</param>
        /// <returns>快捷菜单项</returns>
        public static ToolStripItem[] Create(object caller, ContextMenuTypes type)
        {
            switch (type)
            {
                case ContextMenuTypes.ActionMarkList:
                    {
                        // This menu uses the action-mark command types. The marks-region menu
                        // below uses RemoveMark and ClearAll for its remove and clear entries,
                        // even though the captions match.
                        return new ToolStripItem[]
                        {
                            new MenuCommand(caller, MenuCommandType.InsertActionMark, "Insert Mark...", null),
                            new MenuCommand(caller, MenuCommandType.RemoveActionMark, "Remove Mark", null),
                            new MenuCommand(caller, MenuCommandType.ClearAllActionMark, "Clear All", null)
                        };
                    }
                case ContextMenuTypes.ActionMarksRegion:
                    {
                        // The item is kept in a variable so its display string can be set.
                        // ShortcutKeyDisplayString only changes the text shown beside the caption;
                        // it binds no key by itself.
                        ToolStripMenuItem menuItem = new MenuCommand(caller, MenuCommandType.InsertActionMark, "Insert Mark...",
                            null);
                        menuItem.ShortcutKeyDisplayString = "M";
                        // Array order is the on-screen order. The separator splits the
                        // mark-editing entries from the Mark List entry.
                        return new ToolStripItem[]
                        {
                            menuItem,
                            new MenuCommand(caller, MenuCommandType.RemoveMark, "Remove Mark", null),
                            new MenuCommand(caller, MenuCommandType.ClearAll, "Clear All", null),
                            new MenuCommand(caller, MenuCommandType.MarkProperties, "Properties...", null),
                            new ToolStripSeparator(),
                            new MenuCommand(caller, MenuCommandType.MarkList, "Mark List", null)
                        };
                    }
                case ContextMenuTypes.CustomColorPlate:
                    {
                        return new ToolStripItem[]
                        {
                            new MenuCommand(caller, MenuCommandType.AddCustomColor, "Add Custom Color", null),
                            new MenuCommand(caller, MenuCommandType.Clear, "Clear", null),
                            new MenuCommand(caller, MenuCommandType.ClearAll, "Clear All", null)
                        };
                    }
                case ContextMenuTypes.GammaAdjust:
                    {
                        // This menu has a single entry. MenuCommandFactory turns
                        // MenuCommandType.Reset into ResetCommand, which resets the current adjust
                        // curve when its owner is a GammaAdjustDialog.
                        return new ToolStripItem[]
                        {
                            new MenuCommand(caller, MenuCommandType.Reset, "Reset", null)
                        };
                    }
                case ContextMenuTypes.PinsManager:
                    {
                        // The images are read from manifest resources of the assembly that defines
                        // MenuSubItemFactory. The resource names must match the embedded files
                        // exactly, because a failed lookup leaves no stream to build the Bitmap
                        // from. Each call loads new Bitmap objects.
                        Image copyImg =
                            new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream(
                                "Quaneno.Action.Resources.ToolBar.Copy.png"));
                        Image pasteImg =
                            new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream(
                                "Quaneno.Action.Resources.ToolBar.Paste.png"));
                        // This entry and the Paste entry below are the only items in this factory
                        // that pass an icon.
                        ToolStripMenuItem cutMenuItem = new MenuCommand(caller, MenuCommandType.Copy, "Copy",
                            copyImg);
                        ToolStripMenuItem pasteMenuItem = new MenuCommand(caller, MenuCommandType.Paste, "Paste",
                            pasteImg);
                        return new ToolStripItem[]
                        {
                            cutMenuItem,
                            pasteMenuItem
                        };
                    }
                case ContextMenuTypes.QColorContextMenu:
                    {
                        // Add and Delete come first. After the separator come the three color-mode
                        // entries; for the NoChange and OnRoute commands, IsChecked reflects the
                        // owner's current mode.
                        return new ToolStripItem[]
                        {
                            new MenuCommand(caller, MenuCommandType.Add, "Add", null),
                            new MenuCommand(caller, MenuCommandType.Delete, "Delete", null),
                            new ToolStripSeparator(),
                            new MenuCommand(caller, MenuCommandType.NoChange, "No Change", null),
                            new MenuCommand(caller, MenuCommandType.GradualChange, "Gradual Change", null),
                            new MenuCommand(caller, MenuCommandType.OnRoute, "On Route", null)
                        };
                    }
                // A kind with no items returns null, which ContextMenuFactory would pass straight
                // to AddRange.
                default:
                    return null;
            }
        }
    }
}
