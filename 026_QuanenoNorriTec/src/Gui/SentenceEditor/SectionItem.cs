/*
 * Draws one IStep as a selectable box on a Graphics surface supplied by the caller, and answers
 * hit tests for that box. Paint draws its layers in order: the optional preview image at Location,
 * then a border with 4-pixel rounded corners, then a pink round remove button with a white cross
 * (only while selected), and finally the step's SectionName. The border uses a thin ControlDark
 * pen normally and a 3-pixel orange pen when selected. RemoveButtonClick tests against the button
 * rectangle that only Paint computes, so its answer is meaningful only after the item has been
 * painted while selected. Assigning Graphic or SectionContent re-measures the name, but only when
 * a surface, a font and a step are all present, so StringFormat should be set before those two.
 */
using System;
using System.Drawing;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Gui.ItemViewComponent;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using system = System;

namespace Quaneno.NorriTec.Gui.SentenceEditor
{
    /// <summary>
    /// The item holds no Graphics of its own: all painting and measuring goes to whatever surface
    /// was last assigned through Graphic, and Paint draws nothing while that is null.
    /// </summary>
    public class SectionItem : IViewItem
    {
        #region Region fields
        /// <summary>
        /// Sets the remove button's size and offsets: its circle has a diameter of 2 × 10 = 20 and
        /// sits 5 pixels (half this value) in from the top and right edges.
        /// </summary>
        private readonly float arcRadius = 10f;

        /// <summary>
        /// Radius of the rounded border corners: each corner arc is drawn inside an 8 × 8 box (2 ×
        /// 4), and the straight edges start 4 pixels in from each corner.
        /// </summary>
        private readonly float marginRadius = 4f;


        private readonly Pen selectedBorderColor;
        private readonly Pen borderColor;

        private readonly Brush backgroundColor;
        private readonly Brush characterColor;

        /// <summary>
        /// Width and height of SectionName in the current font, refreshed by SetNameLocation.
        /// </summary>
        private SizeF nameSize;

        /// <summary>
        /// The constructor sets this to the padding plus the arc radius, which is (30, 30) with the
        /// default padding of 20; painting the border resets it to Location offset by the arc
        /// radius.
        /// </summary>
        private PointF drawStartPosition;

        private Brush removeButtonBackgroundColor;
        private Pen removeButtonCrossColor;

        private PointF drawRemoveButtonStartPosition;

        /// <summary>
        /// Hit area for the remove button, in the same coordinates as Location. It keeps its last
        /// value while the item is painted unselected, and stays empty until the item is first
        /// painted selected.
        /// </summary>
        private RectangleF removeButtonArea;


        /// <summary>
        /// One Region is reused for every remove-button hit test instead of creating a new one per
        /// click.
        /// </summary>
        private readonly Region MyRegion = new Region();

        private Pen drawLineColor;
        #endregion

        #region  fields
        #region  fields
        protected System.Windows.Forms.Padding pads;
        protected PointF location;
        protected SizeF size;
        protected Graphics graphic;
        protected bool isSelected;
        protected Font stringFormat;
        #endregion
        #endregion

        #region Public properties
        public System.Windows.Forms.Padding Pads { get { return pads; } set { pads = value; } }
        public PointF Location { get { return location; } set { location = value; } }
        public SizeF Size { get { return size; } set { size = value; } }
        /// <summary>
        /// Assigning a surface also re-measures the name, because text size depends on the Graphics
        /// it is measured on.
        /// </summary>
        public Graphics Graphic { get { return graphic; } set { graphic = value; SetNameLocation(); } }
        public bool IsSelected { get { return isSelected; } set { isSelected = value; } }

        public Font StringFormat { get { return stringFormat; } set { stringFormat = value; } }
        /// <summary>
        /// Reads and writes straight through to the step's SectionName, so SectionContent must be
        /// set first; otherwise the access throws NullReferenceException.
        /// </summary>
        public string Name { get { return sectionContent.SectionName; } set { sectionContent.SectionName = value; } }
        public Bitmap PreviewImage { get; set; }

        #region °¾ ¨ö?¨¢¡¾¨²? ?¡ê¡Á?¨¦¡ã
        private IStep sectionContent;
        public IStep SectionContent
        {
            get { return sectionContent; }
            // Replacing the step re-measures its name, so nameSize follows the new SectionName.
            set
            {
                sectionContent = value;
                SetNameLocation();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// A new item starts unselected, with no surface, font, step or preview image, and with
        /// Location and Size at zero. Paint does nothing until Graphic is assigned.
        /// </summary>
        public SectionItem()
        {
            pads = new system.Windows.Forms.Padding(20);
            location = new PointF();
            size = new SizeF();
            graphic = null;
            borderColor = new Pen(SystemColors.ControlDark);
            selectedBorderColor = new Pen(Color.Orange, 3f);

            backgroundColor = new SolidBrush(Color.White);
            characterColor = new SolidBrush(Color.Black);

            isSelected = false;

            // With 20-pixel padding and a 10-pixel arc radius this gives (30, 30); painting later
            // replaces it with a point relative to Location.
            drawStartPosition = new PointF(arcRadius + pads.All, arcRadius + pads.All);

            removeButtonBackgroundColor = new SolidBrush(Color.LightPink);
            removeButtonCrossColor = new Pen(Color.White, 3f);

            drawLineColor = new Pen(Color.Blue);

        }

        /// <summary>
        /// Only stores nameSize and positions nothing. It skips the measurement until a Graphics, a
        /// font and a step are all assigned, leaving the previous size in place.
        /// </summary>
        private void SetNameLocation()
        {
            if (graphic != null && stringFormat != null && sectionContent != null)
            {
                nameSize = graphic.MeasureString(sectionContent.SectionName, stringFormat);
            }
        }

        #region Method

        /// <summary>
        /// The parameter shares the property's name, so the item's own position is read through
        /// this.location. The comparisons are strict, so points on the edges count as outside: for
        /// Location (10, 10) and Size (50, 20), (10, 15) and (60, 15) give false while (11, 15)
        /// gives true.
        /// </summary>
        public bool Contains(PointF Location)
        {
            if (Location.Y > this.location.Y && Location.Y < (this.location.Y + this.size.Height) && Location.X > this.location.X && Location.X < (this.location.X + this.size.Width))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Tests the point against the button's bounding square rather than the circle, so the
        /// corners of that square outside the pink disc also count as a hit.
        /// </summary>
        public bool RemoveButtonClick(PointF Location)
        {
            // Emptying first matters because Union adds to whatever the region already holds;
            // without it, areas from earlier calls would keep matching.
            this.MyRegion.MakeEmpty();
            this.MyRegion.Union(this.removeButtonArea);
            if (this.MyRegion.IsVisible(Location))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The call order sets the stacking: the preview image goes underneath, the border and
        /// remove button go over it, and the name is drawn last so it stays on top.
        /// </summary>
        public virtual void Paint()
        {
            if (graphic != null)
            {
                PaintPreviewSection(graphic);
                PaintBorder();
                PaintRemoveButton(graphic);
                PaintInfo(graphic);

            }
        }

        private void PaintBackground(Graphics g)
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);
            g.FillRectangle(backgroundColor, drawStartPosition.X, location.Y, (size.Width - 2 * arcRadius), size.Height);
            g.FillRectangle(backgroundColor, location.X, drawStartPosition.Y, size.Width, (size.Height - 2 * arcRadius));

            g.FillPie(this.backgroundColor, location.X, location.Y, 2 * marginRadius, 2 * marginRadius, 180f, 90f);
            g.FillPie(this.backgroundColor, location.X, location.Y + size.Height - 2 * marginRadius - 1, 2 * marginRadius, 2 * marginRadius, 90f, 90f);
            g.FillPie(this.backgroundColor, location.X + size.Width - 2 * marginRadius, location.Y, 2 * marginRadius, 2 * marginRadius, 270f, 90f);
            g.FillPie(this.backgroundColor, location.X + size.Width - 2 * marginRadius, location.Y + size.Height - 2 * marginRadius - 1, 2 * marginRadius, 2 * marginRadius, 0f, 90f);


            if (!this.isSelected)
            {
                this.graphic.DrawArc(this.borderColor, location.X, location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 180f, 90f);
                this.graphic.DrawArc(this.borderColor, location.X, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 90f, 90f);
                this.graphic.DrawArc(this.borderColor, location.X + this.size.Width - 2 * this.marginRadius, location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 270f, 90f);
                this.graphic.DrawArc(this.borderColor, location.X + this.size.Width - 2 * this.marginRadius, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 0f, 90f);

                this.graphic.DrawLine(this.borderColor, location.X + this.marginRadius, location.Y, location.X + this.size.Width - this.marginRadius + 1, location.Y);
                this.graphic.DrawLine(this.borderColor, location.X + this.marginRadius, location.Y + this.size.Height - 1, location.X + this.size.Width - this.marginRadius + 1, location.Y + this.size.Height - 1);
                this.graphic.DrawLine(this.borderColor, location.X, location.Y + this.marginRadius, location.X, location.Y + this.size.Height - this.marginRadius);
                this.graphic.DrawLine(this.borderColor, location.X + this.size.Width, location.Y + this.marginRadius, location.X + this.size.Width, location.Y + this.size.Height - this.marginRadius);
            }
            else if (this.isSelected)
            {
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X, location.Y, 2 * this.marginRadius, 2 * this.marginRadius), 180f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius), 90f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X + this.size.Width - 2 * this.marginRadius, location.Y, 2 * this.marginRadius, 2 * this.marginRadius), 270f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X + this.size.Width - 2 * this.marginRadius, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius), 0f, 90f);

                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.marginRadius, location.Y, location.X + this.size.Width - this.marginRadius + 1, location.Y);
                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.marginRadius, location.Y + this.size.Height - 1, location.X + this.size.Width - this.marginRadius + 1, location.Y + this.size.Height - 1);
                this.graphic.DrawLine(this.selectedBorderColor, location.X, location.Y + this.marginRadius, location.X, location.Y + this.size.Height - this.marginRadius);
                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.size.Width, location.Y + this.marginRadius, location.X + this.size.Width, location.Y + this.size.Height - this.marginRadius);

            }
        }

        /// <summary>
        /// Draws the image anchored at Location and not fitted to Size, so it is not clipped to the
        /// box.
        /// </summary>
        private void PaintPreviewSection(Graphics g)
        {
            if (this.PreviewImage != null)
            {
                g.DrawImage(PreviewImage, this.location);
            }
        }

        /// <summary>
        /// Both branches trace the same outline and differ only in the pen: 1-pixel ControlDark
        /// normally, 3-pixel orange when selected.
        /// </summary>
        private void PaintBorder()
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);
            if (!this.isSelected)
            {
                // Each corner arc is a quarter circle: 180°–270° top-left, 90°–180° bottom-left,
                // 270°–360° top-right and 0°–90° bottom-right, with GDI+ angles running clockwise
                // from the positive x axis.
                this.graphic.DrawArc(this.borderColor, location.X, location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 180f, 90f);
                // The bottom corners are raised by one pixel so they meet the bottom edge, which
                // is drawn at Y + Height − 1.
                this.graphic.DrawArc(this.borderColor, location.X, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 90f, 90f);
                this.graphic.DrawArc(this.borderColor, location.X + this.size.Width - 2 * this.marginRadius, location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 270f, 90f);
                this.graphic.DrawArc(this.borderColor, location.X + this.size.Width - 2 * this.marginRadius, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 0f, 90f);

                // The edges run between the corner arcs. For Location (0, 0) and Size (100, 40),
                // the top line spans x 4 to 97 at y 0 and the bottom line the same span at y 39,
                // while the sides run from y 4 to 36 at x 0 and x 100.
                this.graphic.DrawLine(this.borderColor, location.X + this.marginRadius, location.Y, location.X + this.size.Width - this.marginRadius + 1, location.Y);
                this.graphic.DrawLine(this.borderColor, location.X + this.marginRadius, location.Y + this.size.Height - 1, location.X + this.size.Width - this.marginRadius + 1, location.Y + this.size.Height - 1);
                this.graphic.DrawLine(this.borderColor, location.X, location.Y + this.marginRadius, location.X, location.Y + this.size.Height - this.marginRadius);
                this.graphic.DrawLine(this.borderColor, location.X + this.size.Width, location.Y + this.marginRadius, location.X + this.size.Width, location.Y + this.size.Height - this.marginRadius);
            }
            else
            {
                // The RectangleF overloads take the same boxes as the unselected branch.
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X, location.Y, 2 * this.marginRadius, 2 * this.marginRadius), 180f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius), 90f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X + this.size.Width - 2 * this.marginRadius, location.Y, 2 * this.marginRadius, 2 * this.marginRadius), 270f, 90f);
                this.graphic.DrawArc(this.selectedBorderColor, new RectangleF(location.X + this.size.Width - 2 * this.marginRadius, location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius), 0f, 90f);

                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.marginRadius, location.Y, location.X + this.size.Width - this.marginRadius + 1, location.Y);
                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.marginRadius, location.Y + this.size.Height - 1, location.X + this.size.Width - this.marginRadius + 1, location.Y + this.size.Height - 1);
                this.graphic.DrawLine(this.selectedBorderColor, location.X, location.Y + this.marginRadius, location.X, location.Y + this.size.Height - this.marginRadius);
                this.graphic.DrawLine(this.selectedBorderColor, location.X + this.size.Width, location.Y + this.marginRadius, location.X + this.size.Width, location.Y + this.size.Height - this.marginRadius);
            }
        }

        /// <summary>
        /// Recomputes the button's position on each selected paint, so the hit area follows the
        /// item when it moves; unselected paints leave the last area untouched.
        /// </summary>
        private void PaintRemoveButton(Graphics g)
        {
            if (this.isSelected)
            {
                // Top-left of the button's bounding square, 25 pixels left of the right edge and 5
                // below the top. For Location (100, 50) and Size (200, 80) it is (275, 55), giving
                // a 20 × 20 circle that ends at (295, 75).
                this.drawRemoveButtonStartPosition = new PointF(location.X + this.size.Width - 2 * arcRadius - (this.arcRadius / 2f), location.Y + (this.arcRadius / 2f));
                this.removeButtonArea = new RectangleF(this.drawRemoveButtonStartPosition.X, this.drawRemoveButtonStartPosition.Y, 2 * this.arcRadius, 2 * this.arcRadius);
                // A 360° pie fills the whole circle.
                g.FillPie(this.removeButtonBackgroundColor, this.drawRemoveButtonStartPosition.X, this.drawRemoveButtonStartPosition.Y, 2 * this.arcRadius, 2 * this.arcRadius, 0, 360);

                // Two 3-pixel white diagonals form the cross, inset about 4 to 5 pixels from the
                // square's sides; the first runs from about (X+4.4, Y+4) to (X+16, Y+14.6).
                g.DrawLine(this.removeButtonCrossColor, (float)(this.drawRemoveButtonStartPosition.X + Math.Sqrt(2) + 3), this.drawRemoveButtonStartPosition.Y + 4,
                    this.drawRemoveButtonStartPosition.X + 2 * this.arcRadius - 4, (float)(this.drawRemoveButtonStartPosition.Y + 2 * this.arcRadius - Math.Sqrt(2) - 4));
                // The second runs from about (X+4.4, Y+15) up to (X+16, Y+5), crossing the first
                // near the centre.
                g.DrawLine(this.removeButtonCrossColor, (float)(this.drawRemoveButtonStartPosition.X + Math.Sqrt(2) + 3), this.drawRemoveButtonStartPosition.Y + 2 * this.arcRadius - 5,
                    this.drawRemoveButtonStartPosition.X + 2 * this.arcRadius - 4, this.drawRemoveButtonStartPosition.Y + 5);
            }
            else
                return;
        }

        /// <summary>
        /// Writes the name 5 pixels in from the top-left corner using the StringFormat font. A font
        /// must be set before painting an item with a step, because Graphics.DrawString throws on a
        /// null font.
        /// </summary>
        private void PaintInfo(Graphics g)
        {
            if (sectionContent != null)
            {
                this.graphic.DrawString(sectionContent.SectionName, this.stringFormat, this.characterColor, this.location.X + 5, this.location.Y + 5);
            }
        }
        #endregion
    }
}
