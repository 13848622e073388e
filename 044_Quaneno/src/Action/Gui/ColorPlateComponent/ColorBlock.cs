/*
 * Models one colored square with a position and size that can hit-test a point and draw itself
 * onto a Graphics supplied by its owner. Setting the color rebuilds the fill brush: Color.Empty
 * gets a shared hatched weave brush, and any other color gets a solid brush. Paint does nothing
 * until Graphic has been assigned, so the owner sets Graphic, Location and Size before calling it.
 * In Edit mode a selected block also gets a dotted outline drawn just outside its border.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaneno.Action.Gui.ColorPlateComponent
{
    [Serializable]
    public class ColorBlock
    {
        private PointF location;
        private SizeF size;
        private bool isSelected;
        private Color color;
        private Graphics graphic;
        private Brush backgroundBrush;
        private readonly Pen blockBorderPen;
        private readonly Pen selectedBorderPen;
        /// <summary>
        /// Fill used for Color.Empty, so an empty slot looks different from any solid color; field
        /// initializers run before the constructor bodies, so it already exists when they test the
        /// color.
        /// </summary>
        private readonly Brush emptyColorBrush = new HatchBrush(HatchStyle.Weave, SystemColors.ControlDark, SystemColors.Control);

        private bool rev = false;
        /// <summary>
        /// Gap in pixels between the block edge and the dotted selection outline; ColorPlateControl
        /// also reads it as the smallest spacing allowed between blocks.
        /// </summary>
        private int selectedBorderMargin = 2;
        private ColorPlateMode mode = ColorPlateMode.Normal;

        #region <Constructors>
        /// <summary>
        /// Starts as an empty (hatched) 16 by 16 block at the origin.
        /// </summary>
        public ColorBlock()
        {
            color = Color.Empty;
            backgroundBrush = color == Color.Empty? (Brush)emptyColorBrush : new SolidBrush(color);
            blockBorderPen = new Pen(SystemColors.ControlDark);
            selectedBorderPen = new Pen(Color.Black) { DashStyle = DashStyle.Dot };
            size = new SizeF(16, 16);
        }
        public ColorBlock(Color Color)
        {
            color = Color;
            backgroundBrush = color == Color.Empty ? (Brush)emptyColorBrush : new SolidBrush(color);
            blockBorderPen = new Pen(SystemColors.ControlDark);
            selectedBorderPen = new Pen(Color.Black) { DashStyle = DashStyle.Dot };
            size = new SizeF(16, 16);
        }
        public ColorBlock(Color Color, SizeF Size)
        {
            color = Color;
            backgroundBrush = color == Color.Empty ? (Brush)emptyColorBrush : new SolidBrush(color);
            blockBorderPen = new Pen(SystemColors.ControlDark);
            selectedBorderPen = new Pen(Color.Black) { DashStyle = DashStyle.Dot };
            size = Size;
        }
        #endregion

        #region <Function>
        /// <summary>
        /// Edges count as inside: a 16 by 16 block at (10,10) contains (26,26) but not (26.5,10).
        /// The result is also left in the rev field.
        /// </summary>
        public bool Contains(PointF Position)
        {
            this.rev = false;
            if (this.location.Y <= Position.Y && Position.Y <= this.location.Y + this.size.Height)
            {
                if (this.location.X <= Position.X && Position.X <= this.location.X + this.size.Width)
                {
                    this.rev = true;
                }
            }
            return rev;
        }

        /// <summary>
        /// The fill is drawn before the border so the border stays visible on top. The selection
        /// rectangle starts 2 pixels up and left and grows by twice the margin; with the default
        /// margin of 2, a 16 by 16 block at (10,10) gets an outline at (8,8) measuring 20 by 20.
        /// </summary>
        public void Paint()
        {
            if (this.graphic != null)
            {
                this.graphic.FillRectangle(this.backgroundBrush, this.location.X, this.location.Y, this.size.Width, this.size.Height);
                this.graphic.DrawRectangle(this.blockBorderPen, this.location.X, this.location.Y, this.size.Width, this.size.Height);

                // In Normal mode IsSelected has no visible effect; only Edit mode draws the
                // selection outline.
                if (this.Mode == ColorPlateMode.Edit)
                {
                    if (this.isSelected)
                        this.graphic.DrawRectangle(this.selectedBorderPen,
                            this.location.X - 2f, this.location.Y - 2f, this.size.Width + SelectedBorderMargin * 2, this.size.Height + SelectedBorderMargin * 2);
                }
            }
        }
        #endregion

        #region <Propeties>
        public PointF Location { get => this.location; set => this.location = value; }
        public float X { get => this.location.X; }
        public float Y { get => this.location.Y; }

        public SizeF Size { get => this.size; set => this.size = value; }
        public float Width { get => this.size.Width; }
        public float Height { get => this.size.Height; }

        public bool IsSelected { get => this.isSelected; set => this.isSelected = value; }

        /// <summary>
        /// The setter swaps the brush as well, so the next Paint shows the new color, or the hatch
        /// pattern for Color.Empty.
        /// </summary>
        public Color Color
        {
            get => color; set
            {
                this.color = value;
                this.backgroundBrush = color == Color.Empty ? (Brush)emptyColorBrush : new SolidBrush(color);
            }
        }

        /// <summary>
        /// Owned by the caller; ColorPlateControl reassigns it to its buffer's Graphics before each
        /// Paint.
        /// </summary>
        public Graphics Graphic { get => this.graphic; set => this.graphic = value; }

        public int SelectedBorderMargin { get => this.selectedBorderMargin; set => this.selectedBorderMargin = value; }

        public ColorPlateMode Mode { get => this.mode; set => mode = value; }
        #endregion
    }
}
