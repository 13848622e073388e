/*
 * Carries what changed in a ViewItemCollection: the operation, the single item or array of items,
 * and for removals the position.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    public class ViewItemCollectionEventArgs : EventArgs
    {
        public EventStatus Status { get; set; }
        public IViewItem Item { get; set; }
        public IEnumerable<IViewItem> Items { get; set; }
        public int Index { get; set; } = 0;

        public ViewItemCollectionEventArgs()
        {

        }
    }
}
