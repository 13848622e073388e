/*
 * Empties the watch pad when the command's owner is a WatchPad, clearing its Watches list and the
 * tree's root children inside a single BeginUpdate/EndUpdate batch.
 */
using Aga.Controls.Tree;
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    public class ClearWatchesCommand : AbstractMenuCommand 
    {
        public override void Run()
        {
            var wat = this.Owner as WatchPad;
            if (wat != null)
            {
                var tree = wat.WatchList as TreeViewAdv;
                tree.BeginUpdate();
                wat.Watches.Clear();
                tree.Root.Children.Clear();
                tree.EndUpdate();
            }
        }
    }
}
