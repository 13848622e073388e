/*
 * Hosts ICustomListViewItem objects and draws them through an off-screen buffer. It holds Items
 * and SelectedItems along with layout settings: Type, MultiSelect, ScrollableType, Columns and
 * Rows. A resize reallocates the buffer, clears it to the background color, lets each item whose
 * location lies in the client area paint itself, and calls Refresh so OnPaint copies the buffer to
 * the screen. Hidden, disabled scroll bars are created along the right and bottom edges. The
 * measuring helpers add up item sizes and padding and compare the sums with the control's size to
 * decide whether content overflows. Positioner stacks items top to bottom for a vertical layout
 * with no rows defined.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaneno.Action.Gui.CustomListViewComponent
{
    public class CustomListView : UserControl
    {
        #region <Parameter>
        private Brush backgroundBrush;
        private Color marginColor;

        /// <summary>
        /// Shared buffer context; drawingGraphics stays null until the first OnResize, and OnPaint
        /// falls back to a plain fill until then.
        /// </summary>
        private readonly BufferedGraphicsContext drawingContext;
        private BufferedGraphics drawingGraphics;

        private readonly System.Windows.Forms.HScrollBar hScrollbar;
        private readonly System.Windows.Forms.VScrollBar vSvrollbar;

        /// <summary>
        /// Scratch result shared by the measuring and visibility helpers; each call overwrites it.
        /// </summary>
        private bool rev = false;

        /// <summary>
        /// Running sums and limits filled in by the measuring helpers and overwritten on each call.
        /// </summary>
        private float totalItemsWidth;
        private float totalItemsHeight;

        private float limitWidth;
        private float limitHeight;
        #endregion

        #region <Properties>
        public List<ICustomListViewItem> Items { get; set; }
        public List<ICustomListViewItem> SelectedItems { get; set; }
        public ICustomListViewItem CurrentItem { get; set; } = null;

        public CustomListViewType Type { get; set; } = CustomListViewType.Vertical;
        public bool MultiSelect { get; set; } = false;
        public ScrollableType ScrollableType { get; set; } = ScrollableType.Invisible;

        public List<CustomListViewColumn> Columns { get; set; } = new List<CustomListViewColumn>();
        public List<CustomListViewRow> Rows { get; set; } = new List<CustomListViewRow>();
        #endregion

        #region <Constructors>
        /// <summary>
        /// The brush follows BackColor through the change handler. The vertical bar is shortened by
        /// the horizontal bar's height, and the horizontal bar is narrowed by the vertical bar's
        /// width, so the two do not overlap in the corner.
        /// </summary>
        public CustomListView()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackColorChanged += CustomListView_BackColorChanged;
            backgroundBrush = new SolidBrush(this.BackColor);
            marginColor = SystemColors.ControlDark;

            drawingContext = BufferedGraphicsManager.Current;
            drawingContext.MaximumBuffer = new System.Drawing.Size(this.Width + 1, this.Height + 1);

            Items = new List<ICustomListViewItem>();
            SelectedItems = new List<ICustomListViewItem>();

            vSvrollbar = new System.Windows.Forms.VScrollBar();
            vSvrollbar.Location = new System.Drawing.Point(this.Width - vSvrollbar.Width, 0);
            vSvrollbar.Size = new System.Drawing.Size(vSvrollbar.Width, this.Height - SystemInformation.HorizontalScrollBarHeight);
            vSvrollbar.Scroll += vSvrollbar_Scroll;
            vSvrollbar.Enabled = false;
            vSvrollbar.Visible = false;

            hScrollbar = new System.Windows.Forms.HScrollBar();
            hScrollbar.Location = new System.Drawing.Point(0, this.Height - hScrollbar.Height);
            hScrollbar.Size = new System.Drawing.Size(this.Width - vSvrollbar.Width, hScrollbar.Height);
            hScrollbar.Scroll += hScrollbar_Scroll;
            hScrollbar.Enabled = false;
            hScrollbar.Visible = false;

            this.Controls.Add(hScrollbar);
            this.Controls.Add(vSvrollbar);
        }
        #endregion

        private void hScrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            
        }

        private void vSvrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            
        }

        #region <Virtual>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Before any resize no buffer exists, so only the background color is painted.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (drawingGraphics != null)
                drawingGraphics.Render(e.Graphics);
            else
                e.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// The steps run in a fixed order: release the old buffer, allocate one at the new size,
        /// clear it, draw the items, push the result to the screen with Refresh, and only then call
        /// the base handler.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            drawingContext.MaximumBuffer = new System.Drawing.Size(this.Width + 1, this.Height + 1);

            if (drawingGraphics != null)
            {
                drawingGraphics.Dispose();
                drawingGraphics = null;
            }
            using (Graphics targetGraphics = this.CreateGraphics())
                drawingGraphics = drawingContext.Allocate(targetGraphics,
                    new System.Drawing.Rectangle(0, 0, this.Width, this.Height));

            drawingGraphics.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);

            DrawToBuffer(drawingGraphics.Graphics);

            this.Refresh();

            base.OnResize(e);
        }
        #endregion

        #region <Function>
        /// <summary>
        /// Returns true only when there are items and ScrollableType is Visible or Horizontal. For
        /// a Horizontal list with one column, it adds the first item's left padding plus each
        /// item's width and right padding, and stops as soon as the sum passes Width. For example,
        /// items 40 wide with padding 3 and Width 130 give 46, 89, then 132, so the result is true.
        /// With several columns, only the first Columns.Count items are measured. A Vertical list
        /// applies the same idea to heights and Rows.
        /// </summary>
        private bool HScrollBarIsVisible()
        {
            rev = false;
            if (Items.Count > 0)
            {
                if (ScrollableType == ScrollableType.Visible ||
                ScrollableType == ScrollableType.Horizontal)
                {
                    if (Type == CustomListViewType.Horizontal)
                    {
                        if (Columns.Count >= 1)
                        {
                            if (Columns.Count == 1)
                            {
                                totalItemsWidth = 0;
                                foreach (ICustomListViewItem Item in Items)
                                {
                                    if (Items.IndexOf(Item) == 0)
                                        totalItemsWidth = Item.Padding.Left + totalItemsWidth;
                                    totalItemsWidth = Item.Width + Item.Padding.Right + totalItemsWidth;
                                    if (totalItemsWidth > this.Width)
                                    {
                                        rev = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                limitWidth = 0;
                                for (int i = 0; i < this.Columns.Count && i < Items.Count; i++)
                                {
                                    if (i == 0)
                                        limitWidth = Items[i].Padding.Left + limitWidth;
                                    limitWidth = Items[i].Width + Items[i].Padding.Right + limitWidth;
                                }
                                if (limitWidth > this.Width)
                                    rev = true;
                            }
                        }
                    }
                    else if (Type == CustomListViewType.Vertical)
                    {
                        if (Rows.Count >= 1)
                        {
                            if (Rows.Count == 1)
                            {
                                totalItemsHeight = 0;
                                foreach (ICustomListViewItem Item in Items)
                                {
                                    if (Items.IndexOf(Item) == 0)
                                        totalItemsHeight = Item.Padding.Top + totalItemsHeight;
                                    totalItemsHeight = Item.Height + Item.Padding.Bottom + totalItemsHeight;
                                }
                                if (totalItemsHeight > this.Height)
                                    rev = true;
                            }
                            else
                            {
                                limitHeight = 0;
                                for (int i = 0; i < this.Rows.Count && i < Items.Count; i++)
                                {
                                    if (i == 0)
                                        limitHeight = Items[i].Padding.Top + limitHeight;
                                    limitHeight = Items[i].Height + Items[i].Padding.Bottom + limitHeight;
                                }
                                if (totalItemsHeight > limitHeight)
                                    rev = true;
                            }
                        }
                    }
                }
            }
            return rev;
        }

        /// <summary>
        /// For a Horizontal list with one column, the index of the first item whose running width
        /// passes Width is taken as the number of items per line. The line count times the first
        /// item's height is then compared with Height. If no item overflows, or the very first one
        /// does, count stays 0 and the result is false.
        /// </summary>
        private bool VScrollBarIsVisible()
        {
            rev = false;
            if (Items.Count > 0)
            {
                if (ScrollableType == ScrollableType.Visible ||
                ScrollableType == ScrollableType.Vertical)
                {
                    if (Type == CustomListViewType.Horizontal)
                    {
                        if (Columns.Count >= 1)
                        {
                            if (Columns.Count == 1)
                            {
                                totalItemsWidth = 0;
                                totalItemsHeight = 0;
                                int count = 0;
                                for (int i = 0; i < Items.Count; i++)
                                {
                                    if (i == 0)
                                        totalItemsWidth = Items[i].Padding.Left + totalItemsWidth;
                                    totalItemsWidth = Items[i].Width + Items[i].Padding.Right + totalItemsWidth;
                                    if (totalItemsWidth > this.Width)
                                    {
                                        count = i;
                                        break;
                                    }
                                }
                                if(count > 0)
                                {
                                    // Ceiling division: with 10 items and 2 items per line this
                                    // gives 5 lines, and 5 × 40 = 200 is compared with Height; 10
                                    // items at 3 per line give 3 remainder 1, which becomes 4
                                    // lines.
                                    int i = Items.Count / count;
                                    if (Items.Count % count != 0)
                                        i++;
                                    totalItemsHeight = i * Items[0].Height;
                                    if (totalItemsHeight > this.Height)
                                        rev = true;
                                }
                            }
                            else
                            {
                                // With several columns, the line count is the item count divided
                                // by Columns.Count, rounded up.
                                int i = Items.Count / this.Columns.Count;
                                if (Items.Count % this.Columns.Count != 0)
                                    i++;
                                totalItemsHeight = i * Items[0].Height;
                                if (totalItemsHeight > this.Height)
                                    rev = true;

                            }
                        }
                    }
                    else if (Type == CustomListViewType.Vertical)
                    {
                        if (Rows.Count >= 1)
                        {
                            // For a Vertical list with one row, heights and padding are summed,
                            // and the loop stops at the first overflow past Height.
                            if (Rows.Count == 1)
                            {
                                totalItemsHeight = 0;
                                foreach (ICustomListViewItem Item in Items)
                                {
                                    if (Items.IndexOf(Item) == 0)
                                        totalItemsHeight = Item.Padding.Top + totalItemsHeight;
                                    totalItemsHeight = Item.Height + Item.Padding.Bottom + totalItemsHeight;
                                    if (totalItemsHeight > this.Height)
                                    {
                                        rev = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                float limitHeight = 0;
                                for (int i = 0; i < this.Rows.Count && i < Items.Count; i++)
                                {
                                    if (i == 0)
                                        limitHeight = Items[i].Padding.Top + limitHeight;
                                    limitHeight = Items[i].Height + Items[i].Padding.Bottom + limitHeight;
                                }
                                if (limitHeight > this.Height)
                                    rev = true;
                            }
                        }
                    }
                }
            }
            return rev;
        }

        /// <summary>
        /// Only the Vertical type with no Rows is handled. Width_SUM accumulates each item's top
        /// padding, height and bottom padding, and the index where the sum first passes Height
        /// becomes Rows_Count. For example, with Height 100 and items 40 tall with padding 3, the
        /// sums are 46, 92, then 138 at index 2, so Rows_Count is 2. If nothing overflows,
        /// Rows_Count is set to 1.
        /// </summary>
        private void Positioner()
        {
            if(Type == CustomListViewType.Vertical)
            {
                if(Rows.Count == 0)
                {
                    float Width_SUM = 0;
                    int Rows_Count = 0;
                    for (int i = 0;i< Items.Count; i++)
                    {
                        Width_SUM = Items[i].Padding.Top + Items[i].Height + Items[i].Padding.Bottom + Width_SUM;
                        if (Width_SUM > this.Height)
                        {
                            Rows_Count = i;
                            break;
                        }
                    }

                    if (Rows_Count < 1)
                        Rows_Count = 1;

                    float Width_Current = 0;
                    float X = 0;
                    float Y = 0;
                    // At each index that is a multiple of Rows_Count, X advances by the full width
                    // (left padding, width and right padding) of the item Rows_Count places
                    // earlier. Y adds each item's top padding before placement, then its height
                    // and bottom padding after.
                    for (int i = 0; i < Items.Count; i++)
                    {
                         if (i != 0 && i % Rows_Count == 0)
                            Width_Current = Width_Current + Items[i - Rows_Count].Padding.Left + Items[i - Rows_Count].Width + Items[i - Rows_Count].Padding.Right; 
                        Y += Items[i].Padding.Top;
                        Items[i].Location = new PointF(Width_Current, Y);
                        
                        Y = Y + Items[i].Height + Items[i].Padding.Bottom;
                    }
                }
                else if(Rows.Count >= 1)
                {

                }
            }
            else if(Type == CustomListViewType.Horizontal)
            {

            }
        }
        #endregion

        #region <EventHandler>
        /// <summary>
        /// Only the brush is replaced; the new color appears the next time the buffer is cleared or
        /// the fallback fill runs.
        /// </summary>
        private void CustomListView_BackColorChanged(object sender, EventArgs e)
        {
            backgroundBrush = new SolidBrush(this.BackColor);
        }
        #endregion

        #region <Painting>
        /// <summary>
        /// Every item receives the buffer Graphics, but only items whose top-left Location lies
        /// inside the client area paint. An item whose corner is off-screen is skipped even if part
        /// of it would show.
        /// </summary>
        private void DrawToBuffer(Graphics g)
        {
            foreach (ICustomListViewItem Item in Items)
            {
                Item.Graphic = g;
                if (IsVisible(Item.Location))
                    Item.Paint();
            }
        }
        #endregion

        #region <Helper>
        /// <summary>
        /// The point is tested against the control's client area, with the edges included.
        /// The result also overwrites rev.
        /// </summary>
        private bool IsVisible(PointF Position) =>
            rev = (0 <= Position.Y && Position.Y <= this.Height) &&
                (0 <= Position.X && Position.X <= this.Width) ? true : false;
        #endregion
    }

    /// <summary>
    /// Holds its own list of items, which starts empty; in CustomListView only the number of
    /// columns is read.
    /// </summary>
    public class CustomListViewColumn
    {
        public List<ICustomListViewItem> Items { get; set; }

        public CustomListViewColumn()
        {
            Items = new List<ICustomListViewItem>();
        }
    }

    /// <summary>
    /// Holds its own list of items, which starts empty; in CustomListView only the number of rows
    /// is read.
    /// </summary>
    public class CustomListViewRow
    {
        public List<ICustomListViewItem> Items { get; set; }
        
        public CustomListViewRow()
        {
            Items = new List<ICustomListViewItem>();
        }
    }
}
