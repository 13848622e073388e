/*
 * Removes the watch that holds the selected tree node from the watch pad. It deletes both the
 * top-level tree node and the Watches entry at the same index, then refreshes the pad.
 */
using System;
using Miviria.Core;
using Aga.Controls.Tree;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
	/// <summary>
	/// Removes the selected watch.
	/// </summary>
	public class RemoveWatchCommand : AbstractMenuCommand
	{
        public override void Run ()
        {
            WatchPad pad = Owner as WatchPad;

            if (pad != null)
            {
                TreeViewAdv view = (TreeViewAdv)pad.WatchList;

                TreeNodeAdv currentNode = view.SelectedNode;
                if (currentNode == null)
                {
                    return;
                }
                // Find node at root
                while (currentNode.Parent != view.Root)
                {
                    currentNode = currentNode.Parent;
                }

                // This depends on Watches and the root's children sharing the same order. The list
                // entry is removed first, while the node's index is still valid.
                pad.Watches.RemoveAt (currentNode.Index);
                view.Root.Children.Remove (currentNode);
                pad.RefreshPad ();
            }
        }
	}
}
