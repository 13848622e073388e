/*
 * Carries the square size that ViewItemGroupControl computed for its items when the item
 * collection changes.
 */
using System;
using System.Drawing;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    internal class ViewItemGroupEventArgs : EventArgs
    {
        public SizeF ItemSize { get; set; }

        public ViewItemGroupEventArgs() { }
        public ViewItemGroupEventArgs(SizeF ViewItemSize)
        {
            ItemSize = ViewItemSize;
        }
    }
}
