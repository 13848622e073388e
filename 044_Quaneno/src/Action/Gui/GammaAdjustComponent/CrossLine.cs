/*
 * Draws a grid of evenly spaced light-gray lines onto the Graphics surface held in the Graphic
 * property. Each settings object holds a start offset, an end offset, a step and a pen. A line
 * family's positions come from its own settings, while its length is trimmed by the other family's
 * offsets. Paint uses CrossLineDisplay to choose which families to draw, and Graphic must be
 * assigned before it is called.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using System.Drawing;

    /// <summary>
    /// Spacing for the lines that run across the surface. The defaults put the first line at 0,
    /// step 100 pixels and leave a 10-pixel trailing margin.
    /// </summary>
    public class HorizontalSettings
    {
        public double StartOffset { get; set; }

        public double EndOffset { get; set; }

        public double Interval { get; set; }

        public Pen Line { get; set; }

        public HorizontalSettings()
        {
            StartOffset = 0;
            EndOffset = 10;
            Interval = 100;
            this.Line = new Pen(Color.LightGray);
        }
    }

    /// <summary>
    /// Same fields as HorizontalSettings, but for the upright lines. Its StartOffset and EndOffset
    /// also set where each horizontal line begins and ends.
    /// </summary>
    public class VerticalSettings
    {
        public double StartOffset { get; set; }

        public double EndOffset { get; set; }

        public double Interval { get; set; }

        public Pen Line { get; set; }

        public VerticalSettings()
        {
            StartOffset = 0;
            EndOffset = 10;
            Interval = 100;
            this.Line = new Pen(Color.LightGray);
        }
    }

    /// <summary>
    /// Defaults to showing both line families with fresh settings. The owner assigns Graphic before
    /// each call to Paint.
    /// </summary>
    public class CrossLine
    {
        public CrossLineDisplay CrossLineDisplay { get; set; }

        public HorizontalSettings Horizontal { get; set; }

        public VerticalSettings Vertical { get; set; }

        public Graphics Graphic { get; set; }

        public CrossLine()
        {
            this.CrossLineDisplay = CrossLineDisplay.All;
            this.Horizontal = new HorizontalSettings();
            this.Vertical = new VerticalSettings();
        }

        /// <summary>
        /// Draws one line every Horizontal.Interval pixels, from Horizontal.StartOffset down to the
        /// clip height, each shifted up one pixel. For example, StartOffset 0, Interval 4 and clip
        /// height 10 give y = 0, 4 and 8, drawn at -1, 3 and 7. Interval must be positive or the
        /// loop never ends.
        /// </summary>
        private void PaintHorizontalCrosssLine(Graphics g)
        {
            // A zero-height clip area draws nothing.
            if (g.VisibleClipBounds.Height > 0)
            {
                double y = this.Horizontal.StartOffset;
                while (y <= g.VisibleClipBounds.Height)
                {
                    g.DrawLine(
                        this.Horizontal.Line,
                        (float)this.Vertical.StartOffset, (float)y - 1,
                        (float)(g.VisibleClipBounds.Width - this.Vertical.EndOffset), (float)y - 1);

                    y += this.Horizontal.Interval;
                }

                y = this.Horizontal.StartOffset;
                while (y > this.Horizontal.StartOffset)
                {
                    g.DrawLine(
                        this.Horizontal.Line,
                        (float)this.Vertical.StartOffset, (float)y - 1,
                        (float)(g.VisibleClipBounds.Width - this.Vertical.EndOffset), (float)y - 1);

                    y -= this.Horizontal.Interval;
                }
            }
        }

        /// <summary>
        /// Places upright lines at Vertical.StartOffset plus multiples of Vertical.Interval while x
        /// stays at least 10 pixels inside the clip width. Each line runs from
        /// Horizontal.StartOffset down to the clip height minus Horizontal.EndOffset.
        /// </summary>
        private void PaintVerticalCrossLine(Graphics g)
        {
            if (g.VisibleClipBounds.Width > 0)
            {
                double x = this.Vertical.StartOffset;
                while (x <= g.VisibleClipBounds.Width - 10)
                {
                    g.DrawLine(
                        this.Horizontal.Line,
                        (float)x, (float)this.Horizontal.StartOffset,
                        (float)x, (float)(g.VisibleClipBounds.Height - this.Horizontal.EndOffset));

                    x += this.Vertical.Interval;
                }

                x = this.Vertical.StartOffset;
                while (x > this.Vertical.StartOffset)
                {
                    g.DrawLine(
                        this.Horizontal.Line,
                        (float)x, (float)this.Horizontal.StartOffset,
                        (float)x, (float)(g.VisibleClipBounds.Height - this.Horizontal.EndOffset));

                    x -= this.Vertical.Interval;
                }
            }
        }

        /// <summary>
        /// Does nothing until Graphic is set. With All, upright lines are drawn first, so
        /// horizontal lines lie on top of them.
        /// </summary>
        public void Paint()
        {
            if (this.Graphic != null)
            {
                switch (this.CrossLineDisplay)
                {
                    case CrossLineDisplay.All:
                        this.PaintVerticalCrossLine(this.Graphic);
                        this.PaintHorizontalCrosssLine(this.Graphic);
                        break;
                    case CrossLineDisplay.Horizontal:
                        this.PaintHorizontalCrosssLine(this.Graphic);
                        break;
                    case CrossLineDisplay.Vertical:
                        this.PaintVerticalCrossLine(this.Graphic);
                        break;
                    case CrossLineDisplay.None:
                        break;
                }
            }
        }
    }
}
