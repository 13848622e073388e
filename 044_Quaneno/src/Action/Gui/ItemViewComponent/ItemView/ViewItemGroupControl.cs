/*
 * Panel that draws the ViewItems of a ViewItemCollection as a single row or column, starting at
 * ViewItemStartIndex, and tracks which item was clicked. Collection changes and resizes both
 * recompute a square item size from the panel's height (horizontal) or width (vertical);
 * collection changes then re-raise that size as ItemsCountChanged. Scrolling moves the start index
 * by one, repositions items and repaints. OnPaint sets each visible item's size, position and
 * Graphics before calling its Paint.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    internal class ViewItemGroupControl : Panel
    {
        private readonly Brush backgroundColor;
        /// <summary>
        /// Starting size, kept until UpdateItemSize runs with at least one item.
        /// </summary>
        private SizeF itemSize = new SizeF(200, 200);
        private ViewItemGroupEventArgs EventArgs;

        public ItemViewLayoutType LayoutStyle { get; set; }
        public IViewItem SelectedItem { get; set; } = null;
        public ViewItemCollection Items { get; set; }
        public int ViewItemStartIndex { get; set; }
        public event EventHandler<ViewItemGroupEventArgs> ItemsCountChanged;
        public event EventHandler HasFocused;
        public ViewItemGroupControl(ViewItemCollection Items)
        {
            this.Items = Items;
            this.Items.ViewItemsCountChanged += items_ViewItemsCountChanged;
            backgroundColor = new SolidBrush(SystemColors.Control);
        }

        /// <summary>
        /// The size is recomputed before the event is raised, so handlers receive the size matching
        /// the new item list.
        /// </summary>
        private void items_ViewItemsCountChanged(object sender, ViewItemCollectionEventArgs e)
        {
            UpdateItemSize();
            EventArgs = new ViewItemGroupEventArgs()
            {
                ItemSize = new SizeF(itemSize.Width, itemSize.Height)
            };
            ItemsCountChanged?.Invoke(this, EventArgs);
        }

        /// <summary>
        /// Left empty; OnPaint fills the whole area with the control colour itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            UpdateItemSize();
            Refresh();
        }

        /// <summary>
        /// Every item gets a square side equal to the panel's cross dimension minus twice the first
        /// item's Pads.All. Example: horizontal layout, Height 100, Pads.All 10 gives 80 x 80. An
        /// empty collection or any other LayoutStyle keeps the previous size.
        /// </summary>
        private void UpdateItemSize()
        {
            switch (LayoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    if (Items.Count > 0)
                    {
                        itemSize = new SizeF(Height - 2 * Items[0].Pads.All, (Height - 2 * Items[0].Pads.All));
                    }
                    break;

                case ItemViewLayoutType.Vertical:
                    if (Items.Count > 0)
                    {
                        itemSize = new SizeF(Width - 2 * Items[0].Pads.All, (Width - 2 * Items[0].Pads.All));
                    }
                    break;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);
            PaintViewItemGroup(e.Graphics);
        }

        float tempFloat = 0;
        private void PaintViewItemGroup(Graphics g)
        {
            // tempFloat is the running offset along the layout axis and must restart at 0 on each
            // paint.
            tempFloat = 0;
            switch (LayoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    for (var i = ViewItemStartIndex; i < Items.Count; i++)
                    {
                        // Entries that are not ViewItem are not drawn and take no space.
                        var item = Items[i] as ViewItem;
                        if (item == null) continue;
                        // Each item adds its leading pad, then is drawn only while that offset is
                        // still inside the panel; items starting past the edge are skipped but the
                        // loop goes on. Example: Pads.Left 10 and item width 80 place items at x =
                        // 10, 100, 190.
                        tempFloat += Items[i].Pads.Left;
                        if (tempFloat < Width)
                        {
                            item.StringFormat = Font;
                            item.Size = new SizeF(itemSize.Width, itemSize.Height);
                            item.Location = new PointF(tempFloat, Items[i].Pads.Top);
                            item.Graphic = g;
                            item.Paint();
                            tempFloat += item.Size.Width;
                        }
                    }
                    break;
                case ItemViewLayoutType.Vertical:
                    for (var i = ViewItemStartIndex; i < Items.Count; i++)
                    {
                        var item = Items[i] as ViewItem;
                        if (item == null) continue;
                        tempFloat += Items[i].Pads.Top;
                        if (tempFloat < Height)
                        {
                            item.StringFormat = Font;
                            item.Size = new SizeF(itemSize.Width, itemSize.Height);
                            item.Location = new PointF(Items[i].Pads.Left, tempFloat);
                            item.Graphic = g;
                            item.Paint();
                            tempFloat += item.Size.Height;
                        }
                    }
                    break;
            }
        }
        private void Positioner()
        {
            switch (LayoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    for (int i = 0; i < Items.Count; i++)
                    {
                        var item = Items[i] as ViewItem;
                        if (item == null) continue;
                        // Item i is placed (ViewItemStartIndex - i) slots of item width plus pad
                        // before the first slot. Example: start 2, Pads.All 10, width 80 gives x =
                        // 10 for item 2, 100 for item 3 and -170 for item 0.
                        item.Location = new PointF(Items[i].Pads.All - (ViewItemStartIndex - i) * (itemSize.Width + Items[i].Pads.All), Items[i].Pads.All);
                    }
                    break;
                case ItemViewLayoutType.Vertical:
                    for (int i = 0; i < Items.Count; i++)
                    {
                        var item = Items[i] as ViewItem;
                        if (item == null) continue;
                        item.Location = new PointF(Items[i].Pads.All, Items[i].Pads.All - (ViewItemStartIndex - i) * (itemSize.Height + Items[i].Pads.All));
                    }
                    break;
            }
        }
        public void ScrollToPreviousItem()
        {
            if (ViewItemStartIndex - 1 >= 0)
            {
                ViewItemStartIndex -= 1;
                Positioner();
                Refresh();
            }
        }
        public void ScrollToNextItem()
        {
            // Scrolling stops once the last item is the first one shown.
            if (ViewItemStartIndex + 1 < Items.Count)
            {
                ViewItemStartIndex += 1;
                Positioner();
                Refresh();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Every ViewItem whose Contains reports the click point becomes selected and the rest
            // are cleared; if several match, SelectedItem is the last one in list order.
            SelectedItem = null;
            foreach (var viewitem in Items)
            {
                if (viewitem as ViewItem != null)
                {
                    if ((viewitem as ViewItem).Contains(e.Location))
                    {
                        (viewitem as ViewItem).IsSelected = true;
                        SelectedItem = viewitem as ViewItem;
                    }
                    else
                    {
                        (viewitem as ViewItem).IsSelected = false;
                    }
                }
            }
            Refresh();
            // Raised with a null sender and null arguments after the repaint.
            HasFocused?.Invoke(null, null);
        }
    }
}
