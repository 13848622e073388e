/*
 * Shows a collection of items as one scrolling row or column inside a panel, where the scroll
 * position is the index of the first item drawn. Count changes, resizes, scroll-bar drags, wheel
 * turns, clicks and EnsureItemVisible each update that start index and the scroll bars. They also
 * stretch the items' cross-axis size to fill the control, report it through ItemSizeChanged, and
 * then call PaintItemView. PaintItemView draws every item from the start index into a new
 * off-screen buffer and refreshes. OnPaint only copies that buffer to the screen, so nothing new
 * appears until PaintItemView runs. Several scratch fields, including the loop counter, are shared
 * between the layout and drawing methods.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{    
    /// <summary>
    /// 一个可视化项目集合
    /// </summary>
    public class ItemViewControl : Panel
    {
        /// <summary>
        /// Shown only when the items overflow the control in Horizontial layout; its Value is the
        /// start index, and with Maximum Count-1 and LargeChange 1 the user can scroll until the
        /// last item is the first one drawn.
        /// </summary>
        protected HScrollBar horizontalScrollBar;
        /// <summary>
        /// Vertical counterpart of horizontalScrollBar, used the same way when layoutStyle is
        /// Vertical.
        /// </summary>
        protected VScrollBar verticalScrollBar;

        /// <summary>
        /// Created once from BackColor in InitializeComponent, so later BackColor changes do not
        /// reach the painting.
        /// </summary>
        private Brush backgroundColor;
        private Pen marginColor;
        /// <summary>
        /// Whole wheel notches from the latest OnMouseWheel call; only its sign is used.
        /// </summary>
        private int offset;
        /// <summary>
        /// The context and buffer are replaced on every PaintItemView call; OnPaint renders
        /// whichever buffer is current and skips rendering while it is still null.
        /// </summary>
        private BufferedGraphicsContext itemViewControlBufferedGraphicsContext;
        private BufferedGraphics itemViewControlBufferedGraphics;
        /// <summary>
        /// tempFloat (the running edge position) and i (the loop index) are shared by Positioner,
        /// DrawitemViewControlToBuffer and GetLastVisibleItemIndex, so their values only mean
        /// something inside the call that set them.
        /// </summary>
        private float tempFloat;
        private int i;
        private float itemInterval;
        private int j;
        /// <summary>
        /// Window graphics that PaintItemView creates only to allocate the buffer and disposes
        /// before it returns.
        /// </summary>
        private Graphics tempGraphic;

        protected ItemViewLayoutType layoutStyle;

        /// <summary>
        /// Items in display order; the overflow tests and the cross-axis sizing read the padding of
        /// item 0 and apply it to every item.
        /// </summary>
        protected ViewItemCollection items;        
        /// <summary>
        /// Set by OnMouseDown to the ViewItem under the cursor, or null when the click hits none.
        /// </summary>
        protected IViewItem selectedItem;

        /// <summary>
        /// Index of the first item drawn. The handlers keep it within 0..Count-1 and reset it to 0
        /// whenever the scroll bar is hidden, but the public setter does not check it.
        /// </summary>
        protected int viewItemStartIndex;
        /// <summary>
        /// Only the main-axis dimension (width in a row, height in a column) stays as set; the
        /// other dimension is recomputed from the control size whenever the layout is re-evaluated.
        /// </summary>
        protected SizeF itemSize = new SizeF(200, 100);

        /// <summary>
        /// Raised with the recomputed itemSize after a count change or a resize adjusts the
        /// cross-axis dimension.
        /// </summary>
        public event EventHandler<ItemViewEventArgs> ItemSizeChanged;
        /// <summary>
        /// Raised after a user drag of a scroll bar moves the start index, with Delta in items;
        /// wheel scrolling does not raise it.
        /// </summary>
        public event EventHandler<ItemViewEventArgs> ScrollBarScroll;

        /// <summary>
        /// Reset to -1 at the start of each GetLastVisibleItemIndex call, where -1 means that no
        /// item overflowed during the walk.
        /// </summary>
        private int lastVisibleItemIndex = -1;
        #region 公共属性
        /// <summary>
        /// Setting this does not re-lay out or repaint; the change shows at the next PaintItemView,
        /// and the next count change or resize may replace the cross-axis part.
        /// </summary>
        public SizeF ItemSize
        {
            get { return itemSize; }
            set { itemSize = value; }
        }
        public ItemViewLayoutType LayoutStyle
        {
            get { return layoutStyle; }
            set { layoutStyle = value; }
        }
        /// <summary>
        /// Assigning a new collection does not move the ViewItemsCountChanged subscription made in
        /// InitializeComponent onto it.
        /// </summary>
        public ViewItemCollection Items
        {
            get { return items; }
            set { items = value; }
        }
        public IViewItem SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
        /// <summary>
        /// Setting this directly leaves the scroll bars and the screen unchanged; EnsureItemVisible
        /// updates the start index, the bar and the painting together.
        /// </summary>
        public int ViewItemStartIndex
        {
            get { return viewItemStartIndex; }
            set { viewItemStartIndex = value; }
        }
        #endregion

        #region 构造函数
        public ItemViewControl()
        {
            InitializeComponent();
        }
        #endregion

        #region 组件事件
        /// <summary>
        /// Builds the brushes, both scroll bars (hidden until items overflow) and the item
        /// collection, and hooks the count-change notification that drives layout. The bars are
        /// added as child controls, so they appear over the buffered drawing.
        /// </summary>
        private void InitializeComponent()
        {
            backgroundColor = new SolidBrush(this.BackColor);
            marginColor = new Pen(SystemColors.ControlDark);

            horizontalScrollBar = new HScrollBar();
            horizontalScrollBar.Location = new Point(0, this.Height - horizontalScrollBar.Height - 1);
            horizontalScrollBar.Size = new Size(this.Width, horizontalScrollBar.Height);
            horizontalScrollBar.Scroll += new ScrollEventHandler(horizontalScrollBar_Scroll);
            horizontalScrollBar.Visible = false;

            verticalScrollBar = new VScrollBar();
            verticalScrollBar.Location = new Point(this.Width - verticalScrollBar.Width - 1, 0);
            verticalScrollBar.Size = new Size(verticalScrollBar.Width, this.Height);
            verticalScrollBar.Scroll += new ScrollEventHandler(verticalScrollBar_Scroll);
            verticalScrollBar.Visible = false;

            items = new ViewItemCollection();
            items.ViewItemsCountChanged += new EventHandler<ViewItemCollectionEventArgs>(items_ViewItemsCountChanged);
            this.Controls.Add(horizontalScrollBar);
            this.Controls.Add(verticalScrollBar);
            this.AllowDrop = true;
        }
        /// <summary>
        /// Re-evaluates the layout whenever items are added or removed. In a row the items overflow
        /// when Count widths plus Count+1 pads exceed Width: with Width 500, item width 200, pad 3
        /// and three items, 600 + 12 = 612 &gt; 500, so the bar is shown and the item height
        /// becomes Height - 6 - bar height. Otherwise the bar is hidden, the start index returns to
        /// 0 and the height becomes Height - 6 - 1. The column case mirrors this with heights and
        /// the vertical bar, and the buffer is redrawn in every case, including an empty
        /// collection.
        /// </summary>
        private void items_ViewItemsCountChanged(object sender, ViewItemCollectionEventArgs e)
        {
            // items[0] is read below for its padding, so the layout branch needs at least one
            // item.
            if (items.Count > 0)
            {
                switch (layoutStyle)
                {
                    case ItemViewLayoutType.Horizontial:
                        if (itemSize.Width * items.Count + (items.Count + 1) * items[0].Pads.All > this.Width)
                        {
                            itemSize = new SizeF(itemSize.Width,
                                this.Height - 2 * items[0].Pads.All - horizontalScrollBar.Height);
                            ItemViewEventArgs eargs=new ItemViewEventArgs();
                            eargs.ItemSize=itemSize;
                            if (ItemSizeChanged != null)
                            {
                                this.ItemSizeChanged(this, eargs);
                            }

                            // 显示滚动条
                            horizontalScrollBar.Visible = true;
                            horizontalScrollBar.Location = new Point(1, this.Height - horizontalScrollBar.Height - 1);
                            horizontalScrollBar.Size = new Size(this.Width - 2, horizontalScrollBar.Height);
                            horizontalScrollBar.Maximum = items.Count - 1;
                            horizontalScrollBar.SmallChange = 1;
                            horizontalScrollBar.LargeChange = 1;
                            
                            // Clamped before assigning Value, because removals can leave the start
                            // index above the new Maximum and the scroll bar rejects an
                            // out-of-range Value.
                            if (viewItemStartIndex > items.Count - 1)
                                viewItemStartIndex = items.Count - 1;
                            horizontalScrollBar.Value = viewItemStartIndex;
                        }
                        else
                        {
                            itemSize = new SizeF(itemSize.Width,
                                this.Height - 2 * items[0].Pads.All - 1);
                            // ItemSizeChanged is raised here only when the bar was showing before,
                            // that is, on the switch from scrolling to fitting.
                            if (horizontalScrollBar.Visible)
                            {
                                ItemViewEventArgs eargs = new ItemViewEventArgs();
                                eargs.ItemSize = itemSize;
                                if (ItemSizeChanged != null)
                                {
                                    this.ItemSizeChanged(this, eargs);
                                }
                            }
                            horizontalScrollBar.Visible = false;
                            viewItemStartIndex = 0;
                        }
                        break;
                    case ItemViewLayoutType.Vertical:
                        if (itemSize.Height * items.Count + (items.Count + 1) * items[0].Pads.All > this.Height)
                        {
                            itemSize = new SizeF(this.Width - 2 * items[0].Pads.All - verticalScrollBar.Width,
                                itemSize.Height);
                            ItemViewEventArgs eargs=new ItemViewEventArgs();
                            eargs.ItemSize=itemSize;
                            if (ItemSizeChanged != null)
                            {
                                this.ItemSizeChanged(this, eargs);
                            }

                            // 显示滚动条
                            verticalScrollBar.Visible = true;
                            verticalScrollBar.Location = new Point(this.Width - verticalScrollBar.Width - 1, 1);
                            verticalScrollBar.Size = new Size(verticalScrollBar.Width, this.Height - 2);
                            verticalScrollBar.Maximum = items.Count - 1;
                            verticalScrollBar.SmallChange = 1;
                            verticalScrollBar.LargeChange = 1;

                            if (viewItemStartIndex > items.Count - 1) 
                                viewItemStartIndex = items.Count - 1;
                            verticalScrollBar.Value = viewItemStartIndex;
                        }
                        else
                        {
                            itemSize = new SizeF(this.Width - 2 * items[0].Pads.All - 1,
                                itemSize.Height);
                            if (verticalScrollBar.Visible)
                            {
                                ItemViewEventArgs eargs = new ItemViewEventArgs();
                                eargs.ItemSize = itemSize;
                                if (ItemSizeChanged != null)
                                {
                                    this.ItemSizeChanged(this, eargs);
                                }
                            }
                            verticalScrollBar.Visible = false;
                            viewItemStartIndex = 0;
                        }
                        break;
                }
            }
            else
            {
                horizontalScrollBar.Visible = false;
                verticalScrollBar.Visible = false;
            }
            PaintItemView();
        }
        /// <summary>
        /// Places every item relative to the start index using the uniform Pads.All gap. With pad
        /// 3, width 200 and start index 2, item 0 goes to x = 3 - 2 * 203 = -403, item 2 to x = 3
        /// and item 3 to x = 206. Items before the start index thus get off-screen coordinates
        /// after a scroll, so the hit test in OnMouseDown does not match them;
        /// DrawitemViewControlToBuffer later overwrites the locations of the drawn items.
        /// </summary>
        private void Positioner()
        {
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    for (i = 0; i < items.Count; i++)
                    {
                        items[i].Location = new PointF(
                            items[i].Pads.All - (viewItemStartIndex - i) * (itemSize.Width + items[i].Pads.All),
                            items[i].Pads.All);
                    }
                    break;
                case ItemViewLayoutType.Vertical:
                    for (i = 0; i < items.Count; i++)
                    {
                        items[i].Location = new PointF(items[i].Pads.All,
                            items[i].Pads.All - (viewItemStartIndex - i) * (itemSize.Height + items[i].Pads.All));
                    }
                    break;
            }
        }
        private float GetItemInterval(int ItemIndex1, int ItemIndex2)
        {
            itemInterval = 0;
            if (ItemIndex1 == ItemIndex2)
                return itemInterval;
            else
            {
                switch (layoutStyle)
                {
                    case ItemViewLayoutType.Horizontial:
                        if (ItemIndex1 < ItemIndex2)
                        {

                        }
                        else
                        {

                        }
                        break;
                    case ItemViewLayoutType.Vertical:
                        if (ItemIndex1 < ItemIndex2)
                        {

                        }
                        else
                        {
                            for (j = ItemIndex1; j > ItemIndex2; j--)
                            {
                                if (j == ItemIndex1)
                                    itemInterval = items[j].Pads.Top;
                                if (items[j - 1].Pads.Bottom > items[j].Pads.Top)
                                    itemInterval -= items[j - 1].Pads.Bottom;
                                else
                                    itemInterval -= items[j].Pads.Top;
                                itemInterval -= items[j - 1].Size.Height;
                            }

                        }
                        break;
                }
                return itemInterval;
            }
        }
        /// <summary>
        /// Handles user drags of the vertical bar and does nothing in row layout. The start index
        /// follows the new value clamped to 0..Count-1, the items are repositioned and redrawn, and
        /// Delta reports the raw difference between the new and old values.
        /// </summary>
        private void verticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (layoutStyle == ItemViewLayoutType.Vertical)
            {
                // An event without a value change would only repeat the same layout and paint.
                if (e.NewValue == e.OldValue)
                    return;
                viewItemStartIndex = e.NewValue;
                if (viewItemStartIndex <= 0) viewItemStartIndex = 0;
                if (viewItemStartIndex >= items.Count) viewItemStartIndex = items.Count - 1;

                Positioner();
                PaintItemView();

                if (ScrollBarScroll != null)
                {
                    ItemViewEventArgs eargs = new ItemViewEventArgs();
                    eargs.Delta = e.NewValue - e.OldValue;
                    ScrollBarScroll(this, eargs);
                }
            }
        }
        /// <summary>
        /// Horizontal twin of verticalScrollBar_Scroll, active only in Horizontial layout.
        /// </summary>
        private void horizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (layoutStyle == ItemViewLayoutType.Horizontial)
            {
                if (e.NewValue == e.OldValue)
                    return;
                viewItemStartIndex = e.NewValue;
                if (viewItemStartIndex <= 0) viewItemStartIndex = 0;
                if (viewItemStartIndex >= items.Count) viewItemStartIndex = items.Count - 1;

                Positioner();
                PaintItemView();

                if (ScrollBarScroll != null)
                {
                    ItemViewEventArgs eargs = new ItemViewEventArgs();
                    eargs.Delta = e.NewValue - e.OldValue;
                    ScrollBarScroll(this, eargs);
                }
            }
        }
        #endregion

        #region OnPaint
        /// <summary>
        /// Left empty so no separate background erase happens before OnPaint; OnPaint fills the
        /// whole area itself, which avoids a visible clear between frames.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        /// <summary>
        /// The plain background and border drawn first are all that shows before the first
        /// PaintItemView; the buffer is then copied over them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);

            // 把缓冲区内容绘制到Panel内，一定要呼叫组件基本方法	
            if (itemViewControlBufferedGraphics != null)
                itemViewControlBufferedGraphics.Render(e.Graphics);

            base.OnPaint(e);
        }
        /// <summary>
        /// Lays out and paints the items from the start index onward, in order, into the buffer
        /// graphics. Each gap is the larger of the item's leading pad and the previous item's
        /// trailing pad, so with pads of 3 and width 200 the items start at 3, 206 and 409. Items
        /// past the visible edge are still laid out and painted, and the buffer bounds clip them.
        /// </summary>
        private void DrawitemViewControlToBuffer(Graphics g)
        {
            g.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            g.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);

            if (items.Count == 0)
                return;
            tempFloat = 0;
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (i == viewItemStartIndex)
                            tempFloat += items[i].Pads.Left;
                        else
                        {
                            if (items[i].Pads.Left >= items[i - 1].Pads.Right)
                                tempFloat += items[i].Pads.Left;
                            else
                                tempFloat += items[i - 1].Pads.Right;
                        }
                        items[i].Location = new PointF(tempFloat, items[i].Pads.Top);
                        items[i].Size = new SizeF(itemSize.Width, itemSize.Height);

                        // For a ViewItem, StringFormat (a Font here) must be set before Graphic,
                        // because its Graphic setter measures the name with the current font.
                        items[i].StringFormat = this.Font;
                        items[i].Graphic = g;

                        items[i].Paint();

                        // Advances by the item's own width, which was just set to itemSize.Width.
                        tempFloat += items[i].Size.Width;
                    }
                    break;
                case ItemViewLayoutType.Vertical:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (i == viewItemStartIndex)
                            tempFloat += items[i].Pads.Top;
                        else
                        {
                            if (items[i].Pads.Top >= items[i - 1].Pads.Bottom)
                                tempFloat += items[i].Pads.Top;
                            else
                                tempFloat += items[i - 1].Pads.Bottom;
                        }
                        items[i].Location = new PointF(items[i].Pads.Left, tempFloat);
                        items[i].Size = new SizeF(itemSize.Width, itemSize.Height);

                        items[i].StringFormat = this.Font;
                        items[i].Graphic = g;

                        items[i].Paint();

                        tempFloat += items[i].Size.Height;
                    }
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the off-screen image. It sets the shared context's MaximumBuffer to the control
        /// size plus one pixel, so the requested rectangle stays within that limit. It then
        /// disposes the previous buffer, draws every item into a new one and calls Refresh, which
        /// repaints at once through OnPaint. It does nothing while the control has zero width or
        /// height, and because OnPaint only shows the buffer, every state change must end with a
        /// call here to become visible.
        /// </summary>
        public virtual void PaintItemView()
        {
            if (this.Width <= 0 || this.Height <= 0)
                return;
            itemViewControlBufferedGraphicsContext = BufferedGraphicsManager.Current;
            itemViewControlBufferedGraphicsContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            tempGraphic = this.CreateGraphics();
            if (this.itemViewControlBufferedGraphics != null)
                this.itemViewControlBufferedGraphics.Dispose();
            this.itemViewControlBufferedGraphics = itemViewControlBufferedGraphicsContext.Allocate(tempGraphic,
                new Rectangle(0, 0, this.Width, this.Height));
            DrawitemViewControlToBuffer(itemViewControlBufferedGraphics.Graphics);
            this.Refresh();

            tempGraphic.Dispose();
            tempGraphic = null;
        }
        private void viewItemGroup_ItemsCountChanged(object sender, ViewItemGroupEventArgs e)
        { }
        private void viewItemGroup_HasFocused(object sender, EventArgs e)
        { }
        #endregion

        #region 事件监控
        /// <summary>
        /// Repeats the overflow test on resize with a different sum: Count widths plus Count-1
        /// right pads against Width, so with Width 500, item width 200, pad 3 and two items, 400 +
        /// 3 = 403 fits and the bar is hidden. The cross-axis size becomes Height minus the top and
        /// bottom pads, minus the bar height when the bar shows. ItemSizeChanged is raised on every
        /// resize that has items, and nothing is repainted while the collection is empty.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            if (items.Count > 0)
            {
                switch (layoutStyle)
                {
                    case ItemViewLayoutType.Horizontial:
                        if (itemSize.Width * items.Count + items[0].Pads.Right * (items.Count - 1) > this.Width)
                        {
                            // 显示滚动条
                            horizontalScrollBar.Visible = true;

                            // Maximum is set before Value, so the start index falls inside the new
                            // range when it is assigned.
                            horizontalScrollBar.Maximum = items.Count - 1;
                            horizontalScrollBar.LargeChange = 1;
                            horizontalScrollBar.Value = viewItemStartIndex;
                            horizontalScrollBar.Location = new Point(0, this.Height - horizontalScrollBar.Height - 1);
                        }
                        else
                        {
                            horizontalScrollBar.Visible = false;

                            horizontalScrollBar.Value = 0;
                            viewItemStartIndex = 0;
                        }
                        itemSize = horizontalScrollBar.Visible == false ?
                            new SizeF(itemSize.Width, this.Height - items[0].Pads.Top - items[0].Pads.Bottom) :
                            new SizeF(itemSize.Width, this.Height - items[0].Pads.Top - items[0].Pads.Bottom - horizontalScrollBar.Height);

                        ItemViewEventArgs e=new ItemViewEventArgs();
                        e.ItemSize=itemSize;
                        if (ItemSizeChanged != null)
                        {
                            this.ItemSizeChanged(this, e);
                        }
                        horizontalScrollBar.Size = new Size(this.Width - 2, horizontalScrollBar.Height);
                        break;
                    case ItemViewLayoutType.Vertical:
                        if (itemSize.Height * items.Count + items[0].Pads.Top * (items.Count - 1) > this.Height)
                        {
                            // 显示滚动条
                            verticalScrollBar.Visible = true;

                            verticalScrollBar.Maximum = items.Count - 1;
                            verticalScrollBar.LargeChange = 1;
                            verticalScrollBar.Value = viewItemStartIndex;
                            verticalScrollBar.Location = new Point(
                                this.Width - verticalScrollBar.Width - 1, 0);
                        }
                        else
                        {
                            verticalScrollBar.Visible = false;

                            verticalScrollBar.Value = 0;
                            viewItemStartIndex = 0;
                        }

                        itemSize = verticalScrollBar.Visible == false ?
                            new SizeF(this.Width - items[0].Pads.Left - items[0].Pads.Right, itemSize.Height) :
                            new SizeF(this.Width - items[0].Pads.Left - items[0].Pads.Right - verticalScrollBar.Width
                            , itemSize.Height);
                        ItemViewEventArgs etemp = new ItemViewEventArgs();
                        etemp.ItemSize = itemSize;
                        if (ItemSizeChanged != null)
                        {
                            this.ItemSizeChanged(this, etemp);
                        }
                        verticalScrollBar.Size = new Size(verticalScrollBar.Width, this.Height - 2);
                        break;
                }

                PaintItemView();
            }
            base.OnResize(eventargs);
        }
        /// <summary>
        /// 我们要截取ViewItemGroup MouseWheel事件来响应滚动条的变化，而不是
        /// 控件在长度不够时出现的滚动条事件。如果不这样做的话，鼠标滚动轮可
        /// 以触发滚动条两次
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (e.Delta / 120 == 0)
                return;

            offset = e.Delta / 120;

            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    // When the bar is hidden the method returns before base.OnMouseWheel, so
                    // MouseWheel subscribers are not notified in that case.
                    if (horizontalScrollBar.Visible == false)
                        return;
                    // Each event moves the start index by exactly one item, however many notches
                    // it holds; a positive delta scrolls back toward item 0.
                    if (offset > 0)
                    {
                        if (horizontalScrollBar.Value == 0)
                            return;
                        viewItemStartIndex--;
                        // Setting Value in code does not raise the bar's Scroll event, so the drag
                        // handler does not run again and ScrollBarScroll is not raised.
                        horizontalScrollBar.Value = viewItemStartIndex;
                    }
                    else
                    {
                        //-width: width of the range of values that the scrollbar can take. this equals to number of files 
                        //-LargChange: the bar width. in horizontial case, this equals to number of files in view
                        if (horizontalScrollBar.Value >=
                            horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1)
                            return;
                        viewItemStartIndex++;
                        horizontalScrollBar.Value = viewItemStartIndex;
                    }
                    Positioner();
                    break;
                case ItemViewLayoutType.Vertical:
                    if (verticalScrollBar.Visible == false)
                        return;
                    if (offset > 0)
                    {
                        if (verticalScrollBar.Value == 0)
                            return;
                        viewItemStartIndex--;
                        verticalScrollBar.Value = viewItemStartIndex;
                    }
                    else
                    {
                        // With Maximum Count-1 and LargeChange 1 this limit is Count-1, the same
                        // last position a bar drag can reach.
                        if (verticalScrollBar.Value >= verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1)
                            return;
                        viewItemStartIndex++;
                        verticalScrollBar.Value = viewItemStartIndex;
                    }
                    Positioner();
                    break;
            }

            PaintItemView();

            base.OnMouseWheel(e);
        }
        /// <summary>
        /// Selects by hit test: every ViewItem gets IsSelected from whether it contains the click
        /// point, so a click on empty space clears all selections. Items that are not ViewItem are
        /// neither tested nor changed. If several items contain the point, all of them are marked
        /// and the last one in the collection becomes selectedItem.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();

            selectedItem = null;
            foreach (IViewItem item in items)
            {
                if(item is ViewItem)
                {
                    if((item as ViewItem).Contains(e.Location))
                    {
                        (item as ViewItem).IsSelected=true;
                        selectedItem=item as ViewItem;
                    }
                    else
                    {
                        (item as ViewItem).IsSelected = false;
                    }
                }
            }
            PaintItemView();
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Walks forward from the start index with the same gap rule as DrawitemViewControlToBuffer
        /// and returns the index just before the first item whose far edge passes the control edge.
        /// With Width 500, pad 3 and item width 200 from start 0, items end at 203 and 406, and
        /// item 2 would end at 609, so 1 is returned. If no item overflows, the result is Count-1,
        /// and an overflow at index 0 gives 0.
        /// </summary>
        private int GetLastVisibleItemIndex()
        {
            tempFloat = 0;
            lastVisibleItemIndex = -1;
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (i == viewItemStartIndex)
                            tempFloat += items[i].Pads.Left;
                        else
                        {
                            if (items[i].Pads.Left >= items[i - 1].Pads.Right)
                                tempFloat += items[i].Pads.Left;
                            else
                                tempFloat += items[i - 1].Pads.Right;
                        }
                        if (tempFloat + itemSize.Width > this.Width)
                        {
                            if (i == 0)
                                lastVisibleItemIndex = 0;
                            else
                                lastVisibleItemIndex = i - 1;
                            break;
                        }
                        tempFloat += itemSize.Width;
                    }

                    break;
                case ItemViewLayoutType.Vertical:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (i == viewItemStartIndex)
                            tempFloat += items[i].Pads.Top;
                        else
                        {
                            if (items[i].Pads.Top >= items[i - 1].Pads.Bottom)
                                tempFloat += items[i].Pads.Top;
                            else
                                tempFloat += items[i - 1].Pads.Bottom;
                        }
                        if (tempFloat + itemSize.Height > this.Height)
                        {
                            if(i==0)
                                lastVisibleItemIndex=0;
                            else
                                lastVisibleItemIndex=i-1;
                            break;
                        }
                        tempFloat += itemSize.Height;
                    }
                    

                    break;
            }
            if (lastVisibleItemIndex == -1)
            {
                lastVisibleItemIndex = items.Count - 1;
                return lastVisibleItemIndex;
            }
            else
            {
                return lastVisibleItemIndex;
            }
        }
        /// <summary>
        /// Moves the start index so that the given item, clamped to 0..Count-1, is in view, then
        /// sets the bar, repositions and repaints; with the bar hidden the start index stays as it
        /// is, but the repaint still runs. In a row, an item before the start becomes the new
        /// start, and an item past the last visible one shifts the start forward by the overshoot.
        /// For example, start 0, last visible 1 and item 4 give |4-1| = 3, which is not more than
        /// |4-0| = 4, so the start moves to 3. In a column the item itself becomes the start,
        /// capped at the bar's last position.
        /// </summary>
        public virtual void EnsureItemVisible(int ItemIndex)
        {
            if (items.Count <= 0)
                return;
            if (ItemIndex < 0)
            {
                ItemIndex = 0;
            }
            else if (ItemIndex > items.Count - 1)
            {
                ItemIndex = items.Count - 1;
            }

            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontial:
                    if(horizontalScrollBar.Visible)
                    {
                        // The last reachable start is Maximum - LargeChange + 1, and an item
                        // beyond it is brought into view by scrolling to that end position.
                        if (ItemIndex > horizontalScrollBar.Maximum - 
                            horizontalScrollBar.LargeChange + 1)
                        {
                            viewItemStartIndex = horizontalScrollBar.Maximum -
                                horizontalScrollBar.LargeChange + 1;
                        }
                        else
                        {
                            int temp = GetLastVisibleItemIndex();
                            if (ItemIndex < viewItemStartIndex || ItemIndex > temp)
                            {
                                if (Math.Abs(ItemIndex - temp) > Math.Abs(ItemIndex
                                    - viewItemStartIndex))
                                {
                                    viewItemStartIndex = ItemIndex;
                                }
                                else
                                {
                                    viewItemStartIndex += Math.Abs(ItemIndex - temp);
                                }
                            }
                            else
                            {
                            }
                        }
                        horizontalScrollBar.Value = viewItemStartIndex;
                    }
                    break;
                case ItemViewLayoutType.Vertical:
                    if (verticalScrollBar.Visible)
                    {
                        if (ItemIndex > verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1)
                        {
                            viewItemStartIndex = verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1;
                        }
                        else
                        {
                            if (ItemIndex < 0)
                                ItemIndex = 0;
                            else if (ItemIndex > verticalScrollBar.Maximum)
                                ItemIndex = verticalScrollBar.Maximum;
                            viewItemStartIndex = ItemIndex;
                        }
                        verticalScrollBar.Value = viewItemStartIndex;
                    }
                    break;

            }
            Positioner();
            PaintItemView();
        }
        #endregion
    }

    /// <summary>
    /// Shared event data: ItemSize carries the recomputed size for ItemSizeChanged, and Delta
    /// carries the change in start index, in items, for ScrollBarScroll; the unused property keeps
    /// its default.
    /// </summary>
    public class ItemViewEventArgs : System.EventArgs
    {
        #region Public Members
        public SizeF ItemSize { get; set; }
        public Int32 Delta { get; set; } = 0;
        #endregion
    }
}
