/*
 * Draws a small boxed triangular arrow button that points back (Previous) or forward (Next) along
 * a row or column, and reports clicks through its Scroll event with its own style as the event
 * data. The owner assigns Location, Size, Graphic and LayoutDirection, then calls Paint to draw
 * and MouseDown when a click lands on the button, which Contains can decide.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    public class ScrollItem : IScrollItem
    {
        /// <summary>
        /// Inset of the arrow inside the box; the constructor sets 3 on every side.
        /// </summary>
        private Padding pads;
        private PointF location;
        private SizeF size;
        private Graphics graphic;
        private ScrollItemLayoutType layoutStyle;
        private ItemViewLayoutType layoutDirection;

        private Brush backgroundColor;
        private Pen borderColor;
        private Brush arrowColor;
        /// <summary>
        /// Rebuilt on each Paint with the three corners of the triangle.
        /// </summary>
        private PointF[] arrowPointArrary;

        public event EventHandler<ScrollItemEventArgs> Scroll;

        public Padding Pads
        {
            get { return pads; }
            set { pads = value; }
        }
        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }
        public SizeF Size
        {
            get { return size; }
            set { size = value; }
        }
        public ScrollItemLayoutType LayoutStyle
        {
            get { return layoutStyle; }
            set { layoutStyle = value; }
        }
        public Graphics Graphic
        {
            get { return graphic; }
            set { graphic = value; }
        }
        public ItemViewLayoutType LayoutDirection
        {
            get { return layoutDirection; }
            set { layoutDirection = value; }
        }
        public ScrollItem()
        {
            pads = new Padding(3);
            location = new PointF();
            size = new SizeF();
            layoutStyle = ScrollItemLayoutType.Previous;

            this.backgroundColor = new SolidBrush(SystemColors.Control);
            this.borderColor = new Pen(SystemColors.ControlDark);
            this.arrowColor = new SolidBrush(Color.Blue);
        }
        /// <summary>
        /// The bounds are exclusive, so a point exactly on the box edge counts as outside.
        /// </summary>
        public bool Contains(PointF Location)
        {
            if (Location.Y > this.location.Y && Location.Y < this.location.Y + Size.Height)
            {
                if (Location.X > this.location.X && Location.X < this.location.X + Size.Width)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Paint reads graphic without a null check, so Graphic must be assigned first. In a row,
        /// Previous points left: for a 20x40 box at (0,0) with pads 3, the tip is at (3, 20) and
        /// the base runs from (16, 13) to (16, 27), the half-height being (20 - 6) / 2 = 7. Next
        /// mirrors it to point right.
        /// </summary>
        public virtual void Paint()
        {
            graphic.FillRectangle(backgroundColor, location.X, location.Y, size.Width, size.Height);
            graphic.DrawRectangle(borderColor, location.X, location.Y, size.Width, size.Height);

            arrowPointArrary = new PointF[3];
            // Any direction other than the two layouts returns after drawing the box, with no
            // arrow.
            if (layoutDirection == ItemViewLayoutType.Horizontial)
            {
                switch (layoutStyle)
                {
                    case ScrollItemLayoutType.Previous:
                        arrowPointArrary[0] = new PointF(location.X + pads.Left, location.Y + size.Height / 2f);
                        arrowPointArrary[1] = new PointF(location.X + size.Width - (pads.Left+1),
                            location.Y + size.Height / 2f - (size.Width - 2 * pads.Left) / 2f);
                        arrowPointArrary[2] = new PointF(location.X + size.Width - (pads.Left+1),
                            location.Y + size.Height / 2f + (size.Width - 2 * pads.Left) / 2f);
                        break;
                    case ScrollItemLayoutType.Next:
                        arrowPointArrary[0] = new PointF(location.X + size.Width - (pads.Right + 1),
                            location.Y + size.Height / 2f);
                        arrowPointArrary[1] = new PointF(location.X + pads.Right,
                            location.Y + size.Height / 2f - (size.Width - 2 * pads.Right) / 2f);
                        arrowPointArrary[2] = new PointF(location.X + pads.Right,
                            location.Y + size.Height / 2f + (size.Width - 2 * pads.Right) / 2f);
                        break;
                }
            }
            else if (layoutDirection == ItemViewLayoutType.Vertical)
            {
                switch (layoutStyle)
                {
                    // In a column the arrow size comes from the height: for a 40x20 box at (0,0)
                    // with pads 3, d = 20 - 6 = 14. Previous gives the upward triangle (20, 3),
                    // (6, 17), (34, 17), and Next gives the downward one (6, 3), (34, 3), (20,
                    // 17).
                    case ScrollItemLayoutType.Previous:
                        arrowPointArrary[0] = new PointF(location.X + size.Width / 2f,location.Y+pads.Top);
                        arrowPointArrary[1] = new PointF(arrowPointArrary[0].X - (size.Height - pads.Left * 2),
                            arrowPointArrary[0].Y + (size.Height - pads.Left * 2));
                        arrowPointArrary[2] = new PointF(arrowPointArrary[0].X + (size.Height - pads.Left * 2),
                            arrowPointArrary[0].Y + (size.Height - pads.Left * 2));
                        break;
                    case ScrollItemLayoutType.Next:
                        arrowPointArrary[0] = new PointF(location.X + size.Width / 2f - (size.Height - pads.Left * 2),
                            location.Y+pads.Top);
                        arrowPointArrary[1] = new PointF(location.X + size.Width / 2f + (size.Height - pads.Left * 2),
                            location.Y+pads.Top);
                        arrowPointArrary[2] = new PointF(location.X + size.Width / 2f ,
                            location.Y+size.Height-pads.Bottom);
                        break;
                }
            }
            else
                return;

            // The triangle is filled first, then outlined edge by edge with the border pen.
            graphic.FillPolygon(arrowColor, arrowPointArrary);
            graphic.DrawLine(borderColor, arrowPointArrary[0], arrowPointArrary[1]);
            graphic.DrawLine(borderColor, arrowPointArrary[0], arrowPointArrary[2]);
            graphic.DrawLine(borderColor, arrowPointArrary[1], arrowPointArrary[2]);
        }
        /// <summary>
        /// Does nothing unless Scroll has a handler; the event args tell the handler whether to
        /// move back or forward.
        /// </summary>
        public void MouseDown()
        {
            if (Scroll != null)
                Scroll(this, new ScrollItemEventArgs(this.LayoutStyle));
        }
    }
    /// <summary>
    /// Carries the clicked button's style; the parameterless constructor leaves it at the enum's
    /// default value.
    /// </summary>
    public class ScrollItemEventArgs : System.EventArgs
    {
        private ScrollItemLayoutType layoutStyle;

        public ScrollItemLayoutType LayoutStyle
        {
            get
            {
                return layoutStyle;
            }
            set
            {
                layoutStyle = value;
            }
        }
        public ScrollItemEventArgs()
        {
        }
        public ScrollItemEventArgs(ScrollItemLayoutType Style)
        {
            layoutStyle = Style;
        }
    }
}
