/*
 * Builds the watch pad's radix submenu of three check items, Hex, Dec and Bin, which map to radix
 * indexes 0, 1 and 2. On build, the item matching the pad's current RadixSelection is checked.
 * Clicking an item writes its index back to the pad and refreshes it. Both paths find the pad
 * through the workbench by its WatchPad type.
 */
using System;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Miviria.Core;
using Miviria.Core.WinForms;
using Miviria.ValneBex;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// 监视窗口右键菜单中进制切换部份的图标菜单子菜单
    /// Icon menu sub-menu of the radix conversion in the context menu of watch pad.
	/// </summary>
    public class WatchPadRadixChangeMenuBuilder : ISubmenuBuilder
    {
        public WatchPadRadixChangeMenuBuilder()
		{
            this.IsAlwaysNeedUpdate = false;
		}
		#region ISubmenuBuilder Members
		
        /// <summary>
        /// 是否总是更新这个菜单组件
        /// Always update this menu component.
        /// </summary>
        public bool IsAlwaysNeedUpdate { get; set; }
		
        /// <summary>
        /// 更新子菜单
        /// Update sub-menu.
        /// </summary>
        /// <param name="codon">菜单项描述符</param>
        /// <param name="owner">父菜单</param>
        /// <returns>子菜单</returns>
        public  ToolStripItem[] BuildSubmenu(Codon codon, object owner)
        {
            // Array positions match the radix index passed to each item.
            var submenu = new ToolStripItem[3];

            var hexMenu = new RadixMenuItem("Hex", 0);
            submenu[0] = hexMenu;
            var decMenu = new RadixMenuItem("Dec", 1);
            submenu[1] = decMenu;
            var binMenu = new RadixMenuItem("Bin", 2);
            submenu[2] = binMenu;

            PadDescriptor watpad = PadDescriptorGetter.GetPadDescriptor(typeof(WatchPad));
            if (watpad == null)
            {
                // Without a registered watch pad no submenu is returned, and the items built above
                // are discarded.
                return null;
            }
            WatchPad watchpad = (WatchPad)watpad.PadContent;
            // A RadixSelection outside 0 to 2 leaves every item unchecked.
            switch (watchpad.RadixSelection)
            {
                case 0:
                    hexMenu.Checked = true;
                    decMenu.Checked = false;
                    binMenu.Checked = false;
                    break;
                case 1:
                    hexMenu.Checked = false;
                    decMenu.Checked = true;
                    binMenu.Checked = false;
                    break;
                case 2:
                    hexMenu.Checked = false;
                    decMenu.Checked = false;
                    binMenu.Checked = true;
                    break;
            }
            return submenu;
        }
        #endregion 

		internal class RadixMenuItem: MenuCheckBox
        {
            /// <summary>
            /// Index written to WatchPad.RadixSelection when this item is clicked.
            /// </summary>
            readonly int _radixIndex;
           
            public RadixMenuItem(string title, int radixIndex)
                : base(title)
            {
                _radixIndex = radixIndex;
            }

            protected override void OnClick(EventArgs e)
            {
                var watpad = PadDescriptorGetter.GetPadDescriptor(typeof(WatchPad));
                // Clicking does nothing when no watch pad is registered.
                if (watpad == null) return;
                
                var watchpad = (WatchPad)watpad.PadContent;
                TreeViewAdv watchlist = (TreeViewAdv)watchpad.WatchList;
                watchlist.BeginUpdate();
                // The selection change is wrapped in a tree update batch, and the pad is refreshed
                // after the batch ends.
                watchpad.RadixSelection = _radixIndex;
                watchlist.EndUpdate();
                watchpad.RefreshPad();
            }
        }

        /// <summary>
        /// 获取指定类型的PadDescriptor对象
        ///  Gets PadDescriptor with specified type.
        /// </summary>
        internal static class PadDescriptorGetter
        { 
            public static PadDescriptor GetPadDescriptor(Type type)
            {
                var desc = WorkbenchSingleton.Workbench.GetPad(type);
                // Returns the workbench result unchanged, null included.
                return desc != null ? desc : null;
            }
        }
     }
}
