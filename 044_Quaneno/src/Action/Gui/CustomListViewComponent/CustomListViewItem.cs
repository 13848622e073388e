/*
 * Implements ICustomListViewItem as a 40 by 40 item at the origin, with 3 pixels of padding on
 * every side and a 9-point Arial font. The Location and Size setters rebuild Bounds, and because
 * Bounds has a private setter, it always matches the current location and size. Contains hit-tests
 * a point against the same rectangle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.Action.Gui.CustomListViewComponent
{
    public class CustomListViewItem : ICustomListViewItem
    {
        private System.Drawing.PointF location = new System.Drawing.PointF(0f, 0f);
        private SizeF size = new SizeF(40f, 40f);

        #region <Propeties>
        public Font Font { get; set; } = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular);
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        /// <summary>
        /// The initial value matches the default location and size; afterward only the Location and
        /// Size setters change it.
        /// </summary>
        public RectangleF Bounds { get; private set; } = new RectangleF(0f, 0f, 40f, 40f);
        public Padding Padding { get; set; } = new Padding(3);
        public bool Focused { get; set; } = false;
        public bool Selected { get; set; } = false;
        public Graphics Graphic { get; set; } = null;

        public object Tag { get; set; } = null;
        #endregion

        #region Propeties
        public PointF Location
        {
            get => location;
            set
            {
                this.location = value;
                this.Bounds = new RectangleF(this.location, this.size);
            }
        }
        public float X { get => this.location.X; }
        public float Y { get => this.location.Y; }

        public SizeF Size
        {
            get => this.size;
            set
            {
                this.size = value;
                this.Bounds = new RectangleF(this.location, this.size);
            }
        }
        public float Width { get => this.size.Width; }
        public float Height { get => this.size.Height; }
        #endregion

        public CustomListViewItem()
        {

        }

        #region <Function>
        public void Paint()
        {
            
        }

        /// <summary>
        /// Edges count as inside: an item 40 by 40 at (0,0) contains (40,40) but not (40.1,0). The
        /// result is kept in a local variable, so no shared state changes.
        /// </summary>
        public bool Contains(PointF Position)
        {
            bool rev = false;
            if (this.location.Y <= Position.Y && Position.Y <= this.location.Y + this.size.Height)
            {
                if (this.location.X <= Position.X && Position.X <= this.location.X + this.size.Width)
                {
                    rev = true;
                }
            }
            return rev;
        }
        #endregion
    }
}
