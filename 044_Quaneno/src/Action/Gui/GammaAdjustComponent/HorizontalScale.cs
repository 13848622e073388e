/*
 * Maps values on a horizontal axis to pixel columns and back, and draws a ruler of major ticks
 * with centred value labels plus shorter minor ticks along the top edge. The mapping is linear:
 * StartOffset is where StartValue sits, and every PixelPerMajorScale * ZoomRatio pixels add
 * ValuePerMajorScale. Drawing uses the scale's own Size width and needs Graphic to be set. Minimum
 * and Maximum are bounds that callers check; the mapping itself does not clamp.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class HorizontalScale : IScale
    {
        private readonly Pen scalePen;
        private readonly Font scaleValueFont;
        private SizeF scaleValueSize;
        private readonly Brush scaleValueBrush;

        /// <summary>
        /// Working cursors for Paint's loops, reset before each loop.
        /// </summary>
        private double minorScaleOffset;
        private double startPos;
        private double startVal;

        private readonly float majorScaleLineLength = 6f;
        private readonly float minorScaleLineLength = 4f;
        /// <summary>
        /// Gap between the bottom of a major tick and its label; zero places labels directly under
        /// the ticks.
        /// </summary>
        private readonly float interval = 0f;

        public ScaleDock ScaleDock { get; set; } = ScaleDock.Top;
        public StringDock StringDock { get; set; } = StringDock.Center;
        public ScaleOrder ScaleOrder { get; set; } = ScaleOrder.Ascend;
        public Graphics Graphic { get; set; } = null;
        public string Unit { get; set; } = String.Empty;
        /// <summary>
        /// The defaults give 3-pixel margins, a major tick every 10 pixels per 10 units, and a
        /// minor tick every 5 units. Together they span 0 to 100 across a 106-pixel width: (106 - 3
        /// - 3) / 10 * 10 = 100.
        /// </summary>
        public HorizontalScale()
        {
            this.StartOffset = 3;
            this.EndOffset = 3;

            this.PixelPerMajorScale = 10;
            this.StartValue = 0;
            this.ValuePerMajorScale = 10;
            this.ValuePerMinorScale = 5;

            this.ZoomRatio = 1;

            this.Minimum = 0;
            this.Maximum = 100;

            this.Location = new PointF(0, 0);
            this.Size = new SizeF(106, 26);

            this.scalePen = new Pen(Color.Black);
            this.scaleValueFont = new Font("Arial", 9, FontStyle.Regular);
            this.scaleValueBrush = new SolidBrush(Color.Black);
        }

        public void Paint()
        {
            if (this.Graphic != null)
            {
                switch (this.ScaleDock)
                {
                    case ScaleDock.Top:
                        switch (this.ScaleOrder)
                        {
                            case ScaleOrder.Ascend:
                                this.startPos = this.StartOffset;
                                this.startVal = this.StartValue;

                                // Major ticks run from StartOffset to Width minus EndOffset. With
                                // the defaults they fall at x = 3, 13, ..., 103 and are labelled 0
                                // to 100.
                                while (this.startPos <= this.Width - this.EndOffset)
                                {
                                    this.Graphic.DrawLine(this.scalePen, (float)this.startPos, 0, (float)this.startPos, this.majorScaleLineLength);

                                    string StringFormat = this.startVal.ToString() + this.Unit;
                                    this.scaleValueSize = this.Graphic.MeasureString(StringFormat, this.scaleValueFont);

                                    switch (this.StringDock)
                                    {
                                        case StringDock.Left:
                                            break;

                                        case StringDock.Center:
                                            // The label for Maximum would overflow the right edge
                                            // if centred, so it is slid left one pixel at a time
                                            // until its right edge is inside Width.
                                            if (this.startVal == this.Maximum && (this.startPos + this.scaleValueSize.Width / 2) >= this.Width)
                                            {
                                                double offset = this.startPos - this.scaleValueSize.Width / 2;
                                                while(offset + this.scaleValueSize.Width >= this.Width)
                                                {
                                                    offset--;
                                                }
                                                this.Graphic.DrawString(StringFormat, this.scaleValueFont, this.scaleValueBrush, (float)offset, this.majorScaleLineLength + this.interval);
                                            }
                                            else
                                            {
                                                    this.Graphic.DrawString(StringFormat, this.scaleValueFont, this.scaleValueBrush, (float)(this.startPos - this.scaleValueSize.Width / 2), this.majorScaleLineLength + this.interval);
                                            }
                                            break;

                                        case StringDock.Right:
                                            break;
                                    }

                                    this.startPos = this.startPos + this.PixelPerMajorScale * this.ZoomRatio;
                                    this.startVal += this.ValuePerMajorScale;
                                }

                                this.startPos = this.StartOffset;
                                this.startVal = this.StartValue;
                                // Minor spacing in pixels is the major spacing times the ratio of
                                // minor to major value steps; the defaults give 10 * 1 * (5 / 10)
                                // = 5.
                                this.minorScaleOffset = this.PixelPerMajorScale * this.ZoomRatio * (this.ValuePerMinorScale / this.ValuePerMajorScale);

                                // Minor ticks are shorter and also fall on every major position
                                // when the minor step divides the major step evenly.
                                while(this.startPos <= this.Width - this.EndOffset)
                                {
                                    this.Graphic.DrawLine(this.scalePen, (float)this.startPos, 0, (float)this.startPos, this.minorScaleLineLength);
                                    this.startPos += this.minorScaleOffset;
                                }

                                this.startPos = this.StartOffset;
                                this.startVal = this.StartValue;
                                while (this.startPos >= this.StartOffset)
                                {
                                    this.Graphic.DrawLine(this.scalePen, (float)this.startPos, 0, (float)this.startPos, this.minorScaleLineLength);
                                    this.startPos -= this.minorScaleOffset;
                                }

                                break;

                            case ScaleOrder.Descend:
                                break;
                        }

                        break;

                    case ScaleDock.Bottom:
                        switch (this.ScaleOrder)
                        {
                            case ScaleOrder.Ascend:
                                break;

                            case ScaleOrder.Descend:
                                break;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Value to pixel for ascending order: StartOffset plus the value's distance from
        /// StartValue, measured in major steps, times the pixels per major step. For example, with
        /// the defaults 50 maps to 3 + 5 * 10 = 53.
        /// </summary>
        public double ScaleValueToPixel(double Value)
        {
            double Result = 0;

            switch (this.ScaleOrder)
            {
                case ScaleOrder.Ascend:
                    Result = this.StartOffset + ((Value - this.StartValue) / this.ValuePerMajorScale) * (this.PixelPerMajorScale * this.ZoomRatio);
                    break;

                case ScaleOrder.Descend:
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Inverse of ScaleValueToPixel. With the defaults, pixel 53 gives 0 + (50 / 10) * 10 = 50,
        /// and pixel 0 gives -3, which is below Minimum and left for callers to check.
        /// </summary>
        public double PixelToScaleValue(float Offset)
        {
            double Result = 0;

            switch (this.ScaleOrder)
            {
                case ScaleOrder.Ascend:
                    Result = this.StartValue + ((Offset - this.StartOffset) / (this.PixelPerMajorScale * this.ZoomRatio)) * this.ValuePerMajorScale;
                    break;

                case ScaleOrder.Descend:
                    break;
            }

            return Result;
        }

        #region Parameter

        public double StartOffset { get; set; }
        public double EndOffset { get; set; }

        public double PixelPerMajorScale { get; set; }
        public double StartValue { get; set; }
        public double ValuePerMajorScale { get; set; }
        public double ValuePerMinorScale { get; set; }

        public double ZoomRatio { get; set; }

        /// <summary>
        /// Bounds the curve control uses to accept new points and to pin its first and last points.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; }

        public PointF Location { get; set; }
        public float X => this.Location.X;
        public float Y => this.Location.Y;
        public SizeF Size { get; set; }
        public float Width => this.Size.Width;
        public float Height => this.Size.Height;

        /// <summary>
        /// Range of values covered by the drawable width between the offsets; 100 with the
        /// defaults.
        /// </summary>
        public double VisibleScaleValueOffset => ((this.Size.Width - this.StartOffset - this.EndOffset) / (this.PixelPerMajorScale * this.ZoomRatio)) * this.ValuePerMajorScale;

        /// <summary>
        /// Value at the right end of the drawable width: StartValue plus the visible range when
        /// ascending, minus it when descending.
        /// </summary>
        public double VisibleMaxScaleValue
        {
            get
            {
                switch (this.ScaleOrder)
                {
                    case ScaleOrder.Ascend:
                        return this.StartValue + ((this.Size.Width - this.StartOffset - this.EndOffset) / (this.PixelPerMajorScale * this.ZoomRatio)) * this.ValuePerMajorScale;

                    case ScaleOrder.Descend:
                        return this.StartValue - ((this.Size.Width - this.StartOffset - this.EndOffset) / (this.PixelPerMajorScale * this.ZoomRatio)) * this.ValuePerMajorScale;
                }

                return 0;
            }
        }

        #endregion
    }
}
