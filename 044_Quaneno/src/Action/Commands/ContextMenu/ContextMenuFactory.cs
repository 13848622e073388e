/*
 * Builds the right-click menu for one of six context-menu kinds. Every case creates a
 * ContextMenuStrip in 9-point regular Arial and fills it with the items that
 * ContextMenuItemFactory returns for the same kind and caller. The caller is passed on unchanged,
 * so each item is tied to whatever object asked for the menu. An unrecognised kind gives null
 * instead of an empty menu, so callers must check the result before attaching it to a control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ContextMenu
{
    /// <summary>
    /// 快捷菜单工厂。
    /// </summary>
    public class ContextMenuFactory
    {
        /// <summary>
        /// 创建快捷菜单。
        /// </summary>
        /// <param name="caller">呼叫者</param>
        /// <param name="type">类型</param>
        /// <returns>快捷菜单</returns>
        public static ContextMenuStrip Create(object caller, ContextMenuTypes type)
        {
            // The cases differ only in the kind they pass on. A new kind needs a case here and in
            // ContextMenuItemFactory.Create. If it is handled here but not there, AddRange
            // receives null, which the item collection rejects with an exception.
            switch (type)
            {
                case ContextMenuTypes.ActionMarkList:
                    {
                        // Each call creates a new Font object, so menus built one after another
                        // never share a font instance.
                        ContextMenuStrip actionMarkListContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        // Items are created on each call, so two menus built for the same caller
                        // hold separate item objects.
                        actionMarkListContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.ActionMarkList));
                        return actionMarkListContextMenu;
                    }
                case ContextMenuTypes.ActionMarksRegion:
                    {
                        ContextMenuStrip actionMarksContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        actionMarksContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.ActionMarksRegion));
                        return actionMarksContextMenu;
                    }
                case ContextMenuTypes.CustomColorPlate:
                    {
                        ContextMenuStrip customColorContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        customColorContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.CustomColorPlate));
                        return customColorContextMenu;
                    }
                case ContextMenuTypes.GammaAdjust:
                    {
                        ContextMenuStrip gammaAdjustContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        gammaAdjustContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.GammaAdjust));
                        return gammaAdjustContextMenu;
                    }
                case ContextMenuTypes.PinsManager:
                    {
                        ContextMenuStrip pinsManagerContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        pinsManagerContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.PinsManager));
                        return pinsManagerContextMenu;
                    }
                case ContextMenuTypes.QColorContextMenu:
                    {
                        ContextMenuStrip qColorContextMenu = new ContextMenuStrip
                        {
                            Font = new Font("Arial", 9, FontStyle.Regular)
                        };
                        qColorContextMenu.Items.AddRange(ContextMenuItemFactory.Create(caller, ContextMenuTypes.QColorContextMenu));
                        return qColorContextMenu;
                    }
                // Null means this kind has no menu; nothing is created for it.
                default:
                    return null;
            }
        }
    }
}
