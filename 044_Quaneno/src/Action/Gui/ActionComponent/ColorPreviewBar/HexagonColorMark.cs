/*
 * Represents one timeline color mark, drawn as a vertical hexagon whose top vertex sits at
 * Location, so X is its centre line. It holds the mark's color, type, time offset and ID. Paint
 * draws either the ID text, shrinking the font until it fits, or a color glyph chosen by Type,
 * depending on Mode. IsIncluded hit-tests against the hexagon's bounding rectangle. Assigning
 * Location rebuilds the hit rectangle and the polygon points, and assigning Graphic re-measures
 * the ID, so ID and Size must be set before those assignments.
 */
using System;
using System.Drawing;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
    [Serializable]
    public class HexagonColorMark : IColorMark
    {
        #region Public properties

        public ColorMarkType Type
        {
            get => type;
            set => type = value;
        }


        public ViewMode Mode
        {
            get => mode;
            set => mode = value;
        }


        public string ID
        {
            get => id;
            set => id = value;
        }


        /// <summary>
        ///     取得或設置偏移量
        /// </summary>
        public double Offset
        {
            get => offset;
            set => offset = value;
        }


        /// <summary>
        ///     取得或設置關鍵幀的顏色
        /// </summary>
        public Color Color
        {
            get => color;
            set => color = value;
        }


        /// <summary>
        ///     區分此colormark是否被選擇
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set => isSelected = value;
        }


        public bool Focused
        {
            get => focused;
            set => focused = value;
        }


        /// <summary>
        /// Assigning Graphic measures ID with the default 9-point font into nameSize. ID's setter
        /// does not measure, so if ID changes later, the text is still sized from the old value
        /// until Graphic is assigned again.
        /// </summary>
        public Graphics Graphic
        {
            get => graphic;
            set
            {
                graphic = value;
                RefreshNameSize();
            }
        }


        /// <summary>
        /// Assigning Location rebuilds the hit rectangle and the hexagon points. Size's setter does
        /// neither, so after changing Size, Location has to be assigned again.
        /// </summary>
        public PointF Location
        {
            get => location;
            set
            {
                location = value;
                RefreshHitRegion();
                GeneratePathPoints();
            }
        }


        public float X => location.X;


        public float Y => location.Y;

        public SizeF Size
        {
            get => size;
            set => size = value;
        }


        public float Width => size.Width;


        public float Height => size.Height;


        /// <summary>
        /// Only the OnRoute color glyph reads NextMark, using its color for the right half.
        /// </summary>
        public IColorMark NextMark
        {
            get => nextMark;
            set => nextMark = value;
        }

        #endregion

        #region Private fields

        private readonly Brush selectedStringBrush = new SolidBrush(Color.White);

        private Brush currentBackgroundBrush = new SolidBrush(Color.FromArgb(255, 0, 156, 255));

        private readonly Brush selectedBackgroundBrush = new SolidBrush(Color.FromArgb(255, 0, 156, 255));

        private double offset;

        private Color color;

        private bool isSelected;

        private bool focused;

        /// <summary>
        /// New marks default to the GradualChange type, Text mode, an empty ID and the system
        /// control color.
        /// </summary>
        private ColorMarkType type = ColorMarkType.GradualChange;

        private ViewMode mode = ViewMode.Text;

        private string id = "";

        private Graphics graphic;

        private PointF location;

        private SizeF size;

        private IColorMark nextMark;

        #endregion

        #region Constructor

        public HexagonColorMark()
        {
            font = new Font("Arial", 9, FontStyle.Regular);
            stringBrush = new SolidBrush(Color.Black);
            color = SystemColors.Control;
            colorMarkBrush = new SolidBrush(color);
            focusedPen = new Pen(Color.Black)
                {DashStyle = System.Drawing.Drawing2D.DashStyle.Dot};
            marginPen = new Pen(Color.Black);
            selectedMarginPen = new Pen(Color.Orange, 2);
            // With the default size of 15 by 17 and location (8, 0), the hexagon spans X 0.5 to
            // 15.5 and Y 0 to 17.
            size = new SizeF(15, 17);
            // The region must exist before RefreshHitRegion runs, and pathPoints before
            // GeneratePathPoints, so both are created ahead of those calls.
            myRegiion = new Region();
            myRectangle = new RectangleF();
            location = new PointF(8, 0);
            RefreshHitRegion();

            pathPoints = new PointF[7];
            GeneratePathPoints();
            backgroundBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 172));
        }

        #endregion

        #region Private fields

        private Brush colorMarkBrush;

        private readonly Pen focusedPen;

        private readonly Pen marginPen;

        private readonly Pen selectedMarginPen;


        private readonly Region myRegiion;

        private RectangleF myRectangle;


        private readonly PointF[] pathPoints;

        private SizeF nameSize;


        //用於反應點座標有效性
        private bool rev;

        #endregion

        #region Private field Querys

        private readonly Font font;
        private readonly Brush stringBrush;
        private readonly Brush backgroundBrush;

        #endregion


        #region Public methods

        /// <summary>
        /// Hit testing uses the bounding rectangle held in myRegiion, so points in the corners
        /// outside the slanted edges also count. The result is kept in rev.
        /// </summary>
        public bool IsIncluded(PointF Point)
        {
            rev = false;
            if (myRegiion != null)
                rev = myRegiion.IsVisible(Point);
            return rev;
        }


        /// <summary>
        /// Draws nothing until Graphic is assigned. Text mode draws the ID inside a filled hexagon,
        /// and Color mode draws a glyph chosen by the mark's Type.
        /// </summary>
        public void Paint()
        {
            if (graphic != null)
            {
                switch (mode)
                {
                    case ViewMode.Text:
                        if (isSelected)
                        {
                            graphic.FillPolygon(selectedBackgroundBrush, pathPoints);
                            // When the ID is wider than the mark's width plus 3, the font shrinks
                            // from 9 points by 0.02 per try and is re-measured each time until the
                            // text fits. In this block the local size is the font size, while
                            // this.size is the mark's dimensions.
                            if (nameSize.Width > size.Width + 3)
                            {
                                float size = 9;
                                Font renderFont = null;
                                SizeF fitSize = nameSize;
                                while (fitSize.Width > this.size.Width + 3)
                                {
                                    size -= 0.02f;
                                    renderFont?.Dispose();
                                    renderFont = new Font("Arial", size, FontStyle.Regular);
                                    fitSize = graphic.MeasureString(id, renderFont);
                                }

                                // The text is centred horizontally on X and vertically within the
                                // mark's height.
                                graphic.DrawString(id, renderFont, selectedStringBrush,
                                    location.X - fitSize.Width / 2, location.Y + (this.size.Height - fitSize.Height) / 2);
                                renderFont.Dispose();
                            }
                            else
                                graphic.DrawString(id, font, selectedStringBrush, location.X - nameSize.Width / 2,
                                    location.Y + (size.Height - nameSize.Height) / 2);
                        }
                        else
                        {
                            // Unselected marks use backgroundBrush and stringBrush; otherwise the
                            // shrinking works the same as in the selected branch.
                            graphic.FillPolygon(backgroundBrush, pathPoints);
                            if (nameSize.Width > size.Width + 3)
                            {
                                float size = 9;
                                Font renderFont = null;
                                SizeF fitSize = nameSize;
                                while (fitSize.Width > this.size.Width + 3)
                                {
                                    size -= 0.02f;
                                    renderFont?.Dispose();
                                    renderFont = new Font("Arial", size, FontStyle.Regular);
                                    fitSize = graphic.MeasureString(id, renderFont);
                                }

                                graphic.DrawString(id, renderFont, stringBrush,
                                    location.X - fitSize.Width / 2, location.Y + (this.size.Height - fitSize.Height) / 2);
                                renderFont.Dispose();
                            }
                            else
                                graphic.DrawString(id, font, stringBrush, location.X - nameSize.Width / 2,
                                    location.Y + (size.Height - nameSize.Height) / 2);
                        }

                        // The outline is dotted when Focused and plain otherwise.
                        graphic.DrawPolygon(focused ? focusedPen : marginPen, pathPoints);
                        break;
                    case ViewMode.Color:
                        switch (type)
                        {
                            // NoChange fills the whole hexagon with the mark's color.
                            case ColorMarkType.NoChange:
                            {
                                Brush tempRenderBrush = new SolidBrush(color);
                                graphic.FillPolygon(tempRenderBrush, pathPoints);
                                graphic.DrawPolygon(marginPen, pathPoints);
                            }
                                break;
                            case ColorMarkType.GradualChange:
                            {
                                // GradualChange first fills the hexagon with the control color. It
                                // then fills a right-pointing triangle in the mark's color,
                                // running from the left side at one quarter and three quarters of
                                // the height to the midpoint of the right side. The fourth point
                                // repeats the first to close the shape.
                                Brush tempRenderBrush = new SolidBrush(SystemColors.Control);
                                graphic.FillPolygon(tempRenderBrush, pathPoints);
                                Brush renderBrush = new SolidBrush(color);
                                var renderPoints = new PointF[4];
                                renderPoints[0] = new PointF(location.X - size.Width / 2,
                                    location.Y + size.Height / 4);
                                renderPoints[1] = new PointF(location.X - size.Width / 2,
                                    location.Y + size.Height * 3 / 4);
                                renderPoints[2] = new PointF(location.X + size.Width / 2,
                                    location.Y + size.Height / 2);
                                renderPoints[3] = new PointF(location.X - size.Width / 2,
                                    location.Y + size.Height / 4);
                                graphic.FillPolygon(renderBrush, renderPoints);
                                graphic.DrawLine(marginPen, renderPoints[0], renderPoints[2]);
                                graphic.DrawLine(marginPen, renderPoints[1], renderPoints[2]);
                                graphic.DrawPolygon(marginPen, pathPoints);
                            }
                                break;
                            case ColorMarkType.OnRoute:
                            {
                                // OnRoute splits the hexagon at X: the left half takes this mark's
                                // color, and the right half takes NextMark's color, or the control
                                // color when there is no NextMark.
                                Brush tempRenderBrush = new SolidBrush(color);
                                var firstPoints = new PointF[5];
                                firstPoints[0] = new PointF(location.X, location.Y);
                                firstPoints[1] = new PointF(location.X - size.Width / 2, location.Y + size.Height / 4);
                                firstPoints[2] = new PointF(location.X - size.Width / 2,
                                    location.Y + size.Height * 3 / 4);
                                firstPoints[3] = new PointF(location.X, location.Y + size.Height);
                                firstPoints[4] = new PointF(location.X, location.Y);

                                graphic.FillPolygon(tempRenderBrush, firstPoints);


                                Brush renderBrush = null;
                                if (nextMark != null)
                                    renderBrush = new SolidBrush(nextMark.Color);
                                else
                                    renderBrush = new SolidBrush(SystemColors.Control);
                                var lastPoints = new PointF[5];
                                lastPoints[0] = new PointF(location.X, location.Y);
                                lastPoints[1] = new PointF(location.X + size.Width / 2, location.Y + size.Height / 4);
                                lastPoints[2] = new PointF(location.X + size.Width / 2,
                                    location.Y + size.Height * 3 / 4);
                                lastPoints[3] = new PointF(location.X, location.Y + size.Height);
                                lastPoints[4] = new PointF(location.X, location.Y);

                                graphic.FillPolygon(renderBrush, lastPoints);
                                graphic.DrawPolygon(marginPen, pathPoints);
                            }
                                break;
                        }

                        // This outline is drawn last, over every Color-mode glyph, using the
                        // 2-wide selectedMarginPen when IsSelected is true.
                        graphic.DrawPolygon(isSelected ? selectedMarginPen : marginPen, pathPoints);
                        break;
                }
            }
        }

        #endregion

        #region Private function implementation

        /// <summary>
        /// The hit rectangle is centred on X and starts at Y, so it matches the hexagon's bounding
        /// box. The region is emptied first so that only the current rectangle remains.
        /// </summary>
        private void RefreshHitRegion()
        {
            myRectangle = new RectangleF(location.X - size.Width / 2, location.Y, size.Width, size.Height);


            myRegiion.MakeEmpty();
            myRegiion.Union(myRectangle);
        }


        /// <summary>
        /// The points run from the top vertex down the left side to the bottom vertex and back up
        /// the right side, and the seventh point repeats the first to close the outline. The
        /// slanted edges meet the sides at one quarter and three quarters of the height.
        /// </summary>
        private void GeneratePathPoints()
        {
            pathPoints[0] = new PointF(location.X, location.Y);

            pathPoints[1] = new PointF(location.X - size.Width / 2,
                location.Y + size.Height / 4);

            pathPoints[2] = new PointF(location.X - size.Width / 2,
                location.Y + 3 * size.Height / 4);

            pathPoints[3] = new PointF(location.X, location.Y + size.Height);

            pathPoints[4] = new PointF(location.X + size.Width / 2,
                location.Y + 3 * size.Height / 4);

            pathPoints[5] = new PointF(location.X + size.Width / 2,
                location.Y + size.Height / 4);

            pathPoints[6] = new PointF(location.X, location.Y);
        }


        /// <summary>
        /// Measuring needs a Graphics, so without one nameSize keeps its last value.
        /// </summary>
        private void RefreshNameSize()
        {
            if (graphic != null)
            {
                nameSize = graphic.MeasureString(id, font);
            }
        }

        #endregion
    }
}
