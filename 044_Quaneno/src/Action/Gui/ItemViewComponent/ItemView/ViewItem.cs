/*
 * Draws a bordered rectangle with its name centred inside, filled light blue while selected, and
 * answers hit tests for the owning view. The owner sets StringFormat before Graphic, because
 * assigning Graphic measures the name with the current font, and Paint centres the text using that
 * measurement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    public class ViewItem : IViewItem
    {
        protected Padding pads;
        protected String name;
        protected PointF location;
        protected SizeF size;
        protected Graphics graphic;
        protected bool isSelected;
        protected Font stringFormat;

        Brush backgroundColor;
        Brush selectedBackgroundColor;
        Pen borderColor;
        Brush stringColor;

        /// <summary>
        /// Measured size of the name, refreshed only when Graphic is assigned; it is zero until
        /// then, and later changes to Name or StringFormat take effect only at the next assignment.
        /// </summary>
        SizeF nameSize;

        public Padding Pads
        {
            get { return pads; }
            set { pads = value; }
        }
        public virtual String Name
        {
            get { return name; }
            set { name = value; }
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
        public Graphics Graphic
        {
            get { return graphic; }
            set
            {
                graphic = value;
                SetNameLocation();
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
        public Font StringFormat
        {
            get { return stringFormat; }
            set { stringFormat = value; }
        }
        public ViewItem()
        {
            pads = new Padding(3);
            name = "";
            location = new PointF();
            size = new SizeF();
            graphic = null;
            this.selectedBackgroundColor = new SolidBrush(Color.LightBlue);
            this.backgroundColor = new SolidBrush(SystemColors.Control);
            this.borderColor = new Pen(SystemColors.ControlDark);
            this.stringColor = new SolidBrush(Color.Black);
            isSelected = false;
        }
        /// <summary>
        /// Leaves nameSize unchanged when either the graphics or the font is missing.
        /// </summary>
        private void SetNameLocation()
        {
            if (graphic != null && stringFormat != null)
            {
                nameSize = graphic.MeasureString(name, stringFormat);
            }
        }
        /// <summary>
        /// The edges are exclusive, so a click exactly on the border line misses.
        /// </summary>
        public virtual bool Contains(PointF Location)
        {
            if (Location.Y > location.Y && Location.Y < location.Y + size.Height)
            {
                if (Location.X > location.X && Location.X < location.X + size.Width)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Draws nothing without a Graphic, and draws the name only when a font is set. The text is
        /// centred using nameSize: a 200x100 box at (3, 3) with a 60x15 name puts the text at (73,
        /// 45.5).
        /// </summary>
        public virtual void Paint()
        {
            if (graphic != null)
            {
                if (isSelected == false)
                {
                    this.graphic.FillRectangle(backgroundColor, location.X, location.Y, size.Width, size.Height);
                    this.graphic.DrawRectangle(borderColor, location.X, location.Y, size.Width, size.Height);
                }
                else
                {
                    this.graphic.FillRectangle(selectedBackgroundColor, location.X, location.Y, size.Width, size.Height);
                    this.graphic.DrawRectangle(borderColor, location.X, location.Y, size.Width, size.Height);
                }
                if (stringFormat != null)
                {
                    this.graphic.DrawString(name, stringFormat, this.stringColor, location.X + size.Width / 2
                        - nameSize.Width / 2, location.Y + size.Height / 2 - nameSize.Height / 2);
                }
            }
        }
        /// <summary>
        /// Selects the item and redraws it at once on the current graphics, without clearing the
        /// selection of other items.
        /// </summary>
        public virtual void MouseDown()
        {
            isSelected = true;
            Paint();
        }
    }

}
