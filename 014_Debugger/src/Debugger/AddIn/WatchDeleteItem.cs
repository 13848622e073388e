/*
 * Deletes the watch that contains the selected tree node.
 */
using System;
using Aga.Controls.Tree;
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// 监视窗口右键菜单删除功能。
    /// The delete function of the context menu in the watch pad.
    /// </summary>
    public class WatchDeleteItem : AbstractMenuCommand
    {
        public override void Run()
        {
            if (this.Owner is WatchPad)
            {
                WatchPad watchpad = (WatchPad)this.Owner;
                TreeViewAdv watchlist = (TreeViewAdv)watchpad.WatchList;
                
                TreeNodeAdv t = watchlist.SelectedNode;
                if (t == null) return;

                // Climbs to the top-level ancestor, so selecting a child row deletes the whole
                // watch.
                while (t.Parent != watchlist.Root)
                {
                    t = t.Parent;
                }

                // Assumes the root child index equals the position in Watches. The list entry is
                // removed before the tree node, so t.Index still refers to it.
                watchpad.Watches.RemoveAt(t.Index);

                watchlist.Root.Children.Remove(t);
                watchpad.RefreshPad();
            }
        }
    }
}
