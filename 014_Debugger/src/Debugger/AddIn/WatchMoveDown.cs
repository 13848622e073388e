/*
 * Moves the watch that contains the selected node one place down, re-adding it as a fresh TextNode
 * with the same name and reselecting it by name after the pad refresh.
 */
using System;
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// 监视窗口右键菜单向下移动功能。
    /// The move down function of the context menu in the watch pad.
    /// </summary>
    public class WatchMoveDown : AbstractMenuCommand
    {
        public override void Run()
        {
            if (this.Owner is WatchPad)
            {
                WatchPad watchpad = (WatchPad)this.Owner;
                TreeViewAdv watchlist = (TreeViewAdv)watchpad.WatchList;
                if (watchlist.ItemCount < 2) return;

                TreeNodeAdv t = watchlist.SelectedNode;
                if (t == null) return;

                var watchnode = t as TreeViewVarNode;
                if (watchnode == null) return;

                while (t.Parent != watchlist.Root)
                {
                    t = t.Parent;
                }
                watchnode = t as TreeViewVarNode;
                if (watchnode == null) return;
                // The last watch cannot move further down.
                if (t.Index == watchpad.Watches.Count - 1) return;

                var tempWatNode = new TextNode(watchnode.Content.Name, "");
                // Watches is updated while t is still in the tree, so t.Index stays the old
                // position. For [a, b, c] with a selected, RemoveAt(0) gives [b, c] and Insert(1)
                // gives [b, a, c].
                watchpad.Watches.RemoveAt(t.Index);
                watchpad.Watches.Insert(t.Index + 1, tempWatNode);
                watchlist.Root.Children.Remove(t);
                
                watchpad.RefreshPad();
                // Looks up the moved watch by name among the root children after the refresh; if
                // several share that name, the first is selected.
                foreach (TreeNodeAdv n in watchlist.Root.Children)
                {
                    TreeViewVarNode nn = n as TreeViewVarNode;
                    if (nn != null && nn.Content.Name.Equals(watchnode.Content.Name))
                    {
                        watchlist.SelectedNode = n;
                        break;
                    }
                }
            }
        }
    }
}
