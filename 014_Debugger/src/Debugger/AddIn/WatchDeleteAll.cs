/*
 * Removes every watch when the owner is a WatchPad, clearing both the pad's Watches list and the
 * tree's top-level nodes in one update batch.
 */
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// 删除所有监视项。
    /// Delete all watch items.
    /// </summary>
    public class WatchDeleteAll : AbstractMenuCommand
    {
        public override void Run()
        {
            if (!(this.Owner is WatchPad)) return;

            WatchPad watchpad = (WatchPad)this.Owner;
            TreeViewAdv watchlist = (TreeViewAdv)watchpad.WatchList;

            watchlist.BeginUpdate();
            watchpad.Watches.Clear();
            watchlist.Root.Children.Clear();
            watchlist.EndUpdate();
        }
    }
}
