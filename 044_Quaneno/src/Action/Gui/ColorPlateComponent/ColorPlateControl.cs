/*
 * Shows a list of colors as a grid of ColorBlock squares and paints them through an off-screen
 * buffer. Assigning Colors rebuilds the blocks in GenerateColorBlocks, which shrinks them to fit
 * ColumnsCount by RowsCount inside the padding and places them row by row. Paint() draws the
 * background, border and blocks into the buffer and then calls Refresh, whose OnPaint copies the
 * buffer to the screen. A resize reallocates the buffer and repaints. Disabling the control turns
 * every block gray, and enabling it rebuilds the blocks from Colors. Layout is computed only
 * during a rebuild, so ColumnsCount, RowsCount and Mode must be set before Colors.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace Quaneno.Action.Gui.ColorPlateComponent
{
    public class ColorPlateControl : UserControl
    {
        #region <Parameter>
        private readonly Brush backgroundBrush;
        private readonly Pen borderPen;
        /// <summary>
        /// Given to every block while the control is disabled; the real colors stay in colors, so
        /// enabling the control can restore them.
        /// </summary>
        private readonly Color disableColor = SystemColors.ControlDark;

        private readonly BufferedGraphicsContext colorPlateBufferedGraphicsContext;
        private BufferedGraphics colorPlateBufferedGraphics;

        /// <summary>
        /// Source list; ColorBlocks is derived from it and is rebuilt whenever the list is
        /// replaced.
        /// </summary>
        private List<Color> colors;
        private int columnsCount = 0;
        private int rowsCount = 0;

        private Padding colorBlocksPadding;
        #endregion

        #region <Propeties>
        /// <summary>
        /// Only replacing the list triggers a rebuild; adding to the returned list in place changes
        /// nothing until the next rebuild, for example when the control is re-enabled.
        /// </summary>
        public List<Color> Colors
        {
            get => this.colors;
            set
            {
                this.colors = value;
                this.GenerateColorBlocks();
            }
        }
        public List<ColorBlock> ColorBlocks { get; set; }

        /// <summary>
        /// Negative values are clamped to 0; with zero columns or rows the layout places no block
        /// and DrawToBuffer draws none.
        /// </summary>
        public int ColumnsCount
        {
            get => columnsCount;
            set
            {
                this.columnsCount = value;
                if (this.columnsCount < 0)
                    this.columnsCount = 0;
            }
        }
        public int RowsCount
        {
            get => rowsCount;
            set
            {
                this.rowsCount = value;
                if (this.rowsCount < 0)
                    this.rowsCount = 0;
            }
        }

        /// <summary>
        /// Copied into each block when the blocks are generated, so changing it later does not
        /// affect existing blocks until the next rebuild.
        /// </summary>
        public ColorPlateMode Mode { get; set; } = ColorPlateMode.Normal;
        #endregion

        #region <Constructors>
        public ColorPlateControl()
        {
            // These styles send all drawing through OnPaint with no separate erase pass, and force
            // a repaint on every resize.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            colorPlateBufferedGraphicsContext = BufferedGraphicsManager.Current;

            // The maximum buffer is kept one pixel larger than the client size, so the full-client
            // rectangle requested below fits within it.
            colorPlateBufferedGraphicsContext.MaximumBuffer = new System.Drawing.Size(this.Width + 1, this.Height + 1);
            colorPlateBufferedGraphics = colorPlateBufferedGraphicsContext.Allocate(this.CreateGraphics(),
                new System.Drawing.Rectangle(0, 0, this.Width, this.Height));

            backgroundBrush = new SolidBrush(SystemColors.Control);
            borderPen = new Pen(SystemColors.ControlDark);
            colors = new List<Color>();
            ColorBlocks = new List<ColorBlock>();

            colorBlocksPadding = new Padding(10, 10, 10, 10);
            this.Size = new System.Drawing.Size(436, 66);
            this.EnabledChanged += ColorPlateControl_EnabledChanged;
        }
        #endregion

        #region <Override>
        /// <summary>
        /// Left empty to skip the background erase; OnPaint already covers the whole client area
        /// from the buffer, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// The old buffer is disposed and a new one is allocated at the new client size before
        /// Paint redraws into it; rendering the old buffer would show a stale image at the old
        /// size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.colorPlateBufferedGraphicsContext.MaximumBuffer = new System.Drawing.Size(this.Width + 1, this.Height + 1);
            this.colorPlateBufferedGraphics?.Dispose();
            using (Graphics targetGraphics = this.CreateGraphics())
                this.colorPlateBufferedGraphics = this.colorPlateBufferedGraphicsContext.Allocate(targetGraphics,
                    new System.Drawing.Rectangle(0, 0, this.Width, this.Height));

            this.Paint();
        }
        /// <summary>
        /// The buffer is normally present because the constructor allocates it; the plain
        /// background and border are only a fallback.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.colorPlateBufferedGraphics != null)
            {
                this.colorPlateBufferedGraphics.Render(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
                e.Graphics.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Marks arrow keys as input keys so they reach this control's key events instead of moving
        /// focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }

            return base.IsInputKey(keyData);
        }
        #endregion

        #region <EventHandler>
        /// <summary>
        /// The Color setter rebuilds each block's brush, so disabling takes effect on the next
        /// paint. Enabling regenerates the blocks, which restores their colors and redoes the
        /// layout; if Colors is empty, the blocks are left as they are.
        /// </summary>
        private void ColorPlateControl_EnabledChanged(object sender, EventArgs e)
        {
            if(this.Enabled == false)
            {
                if(this.ColorBlocks != null && this.ColorBlocks.Count > 0)
                {
                    foreach(ColorBlock I in this.ColorBlocks)
                    {
                        I.Color = disableColor;
                    }
                }
            }
            else
            {
                if (this.colors.Count > 0)
                {
                    GenerateColorBlocks();
                }
            }
            this.Paint();
        }
        #endregion

        #region <Helper>
        /// <summary>
        /// Rebuilds one block per color, then fits a square size to the grid. With the default
        /// 16-pixel blocks and a margin of 2, take Width 436 and padding 10+10: the usable width is
        /// 416. With 30 columns, 16×30 = 480 is too wide, so the width shrinks until (w+4)×30−4 ≤
        /// 416. At w=11 that gives 446, and at w=10 it gives 416, so w=10. The size never goes
        /// below 2.
        /// </summary>
        private void GenerateColorBlocks()
        {
            if (this.ColorBlocks == null)
                this.ColorBlocks = new List<ColorBlock>();
            else
                this.ColorBlocks.Clear();

            if (this.colors == null)
                this.colors = new List<Color>();

            foreach (Color color in this.colors)
            {
                ColorBlock newColorBlock = new ColorBlock(color);
                newColorBlock.Mode = this.Mode;
                this.ColorBlocks.Add(newColorBlock);
            }

            if (this.ColorBlocks.Count > 0)
            {
                SizeF initialSize = ColorBlocks[0].Size;
                float initialWidth = initialSize.Width;
                float initialheight = initialSize.Height;
                int initialBorderMargin = ColorBlocks[0].SelectedBorderMargin;

                if (Width - colorBlocksPadding.Left - colorBlocksPadding.Right < initialSize.Width * ColumnsCount)
                {
                    int iWidth = Width - colorBlocksPadding.Left - colorBlocksPadding.Right;
                    while (iWidth < (initialWidth + initialBorderMargin * 2) * ColumnsCount - initialBorderMargin * 2)
                    {
                        initialWidth--;
                        if(initialWidth <= 2)
                        {
                            initialWidth = 2;
                            break;
                        }
                    }
                }

                // The same shrinking applies vertically; with Height 66 and 2 rows the usable
                // height is 46, and 16×2 = 32 already fits, so the height stays 16.
                if (Height - colorBlocksPadding.Top - colorBlocksPadding.Bottom < initialSize.Height * RowsCount)
                {
                    int iHeight = Height - colorBlocksPadding.Top - colorBlocksPadding.Bottom;
                    while (iHeight < (initialheight + initialBorderMargin * 2) * RowsCount - initialBorderMargin * 2)
                    {
                        initialheight--;
                        if (initialheight <= 2)
                        {
                            initialheight = 2;
                            break;
                        }
                    }
                }

                // Blocks stay square at the smaller of the two fitted sizes; in the example that
                // is min(16, 10) = 10.
                float blockWidth, blockHeight;

                if(initialheight < initialWidth)
                {
                    blockWidth = initialheight;
                    blockHeight = initialheight;
                }
                else
                {
                    blockWidth = initialWidth;
                    blockHeight = initialWidth;
                }

                foreach (ColorBlock I in ColorBlocks)
                {
                    I.Size = new SizeF(blockWidth, blockHeight);
                }
                    

                // Leftover space is spread over the gaps between columns and rows, with the
                // selection margin as the minimum. In the example, xmargin = (416 − 10×30) / 29 =
                // 4 and ymargin = (46 − 10×2) / 1 = 26. With a single column or row, the margin
                // itself is used.
                float x, y, xmargin, ymargin;
                x = colorBlocksPadding.Left;
                xmargin = ColumnsCount > 1
                    ? (Width - colorBlocksPadding.Left - colorBlocksPadding.Right - blockWidth * ColumnsCount) / (ColumnsCount - 1)
                    : initialBorderMargin;
                if (xmargin < initialBorderMargin)
                    xmargin = initialBorderMargin;
                y = colorBlocksPadding.Top;
                ymargin = RowsCount > 1
                    ? (Height - colorBlocksPadding.Top - colorBlocksPadding.Bottom - blockHeight * RowsCount) / (RowsCount - 1)
                    : initialBorderMargin;
                if (ymargin < initialBorderMargin)
                    ymargin = initialBorderMargin;

                // Blocks are filled in row-major order, so block index = row × ColumnsCount +
                // column. The inner loop stops when the colors run out, and blocks beyond
                // ColumnsCount × RowsCount keep their default location (0,0).
                for (int i = 0; i < RowsCount; i++)
                {
                    y = colorBlocksPadding.Top + i * (blockHeight + ymargin);
                    for (int j = 0; j < ColumnsCount; j++)
                    {
                        if (i * ColumnsCount + j < ColorBlocks.Count)
                            ColorBlocks[i * ColumnsCount + j].Location = new PointF(x + j * (blockWidth + xmargin), y);
                        else
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Skips drawing when either dimension is 3 pixels or less. Otherwise it draws into the
        /// buffer first, and Refresh then triggers OnPaint to copy the finished image.
        /// </summary>
        public void Paint()
        {
            if (this.Width <= 3 || this.Height <= 3)
                return;

            this.DrawToBuffer(colorPlateBufferedGraphics.Graphics);
            this.Refresh();
        }
        #endregion

        #region <Painting>
        /// <summary>
        /// The border is drawn at Width−1 and Height−1 so the 1-pixel line stays inside the client
        /// area. Each block is then handed this buffer Graphics before it paints.
        /// </summary>
        private void DrawToBuffer(Graphics g)
        {
            g.FillRectangle(this.backgroundBrush, 0, 0, this.Width, this.Height);
            g.DrawRectangle(this.borderPen, 0, 0, this.Width - 1, this.Height - 1);

            if (this.ColorBlocks.Count > 0 && this.columnsCount > 0 && this.rowsCount > 0)
            {
                foreach (ColorBlock colorBlock in this.ColorBlocks)
                {
                    colorBlock.Graphic = g;
                    colorBlock.Paint();
                }
            }
        }
        #endregion
    }
}
