/*
 * Draws a vertical ruler and converts between ruler values and vertical pixel offsets, using one
 * linear rule: each major tick spans PixelPerMajorScale * ZoomRatio pixels and ValuePerMajorScale
 * units. A host assigns Graphic and then calls Paint, as RulerControl's DrawToBuffer does. The
 * conversion methods and visible-range properties read the same offsets and scale settings that
 * Paint uses. Only the right-docked, descending layout draws anything or gives a nonzero
 * conversion; other cases draw nothing or return 0. With the defaults, labels start at 100 at the
 * top and drop by 10 every 10 pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    public class VerticalScale : IScale
    {
        private readonly Pen scalePen;
        private readonly Font scaleValueFont;
        /// <summary>
        /// Working values for Paint: each draw overwrites them, so they carry nothing between
        /// calls.
        /// </summary>
        private SizeF scaleValueSize;
        private readonly Brush scaleValueBrush;
        private double minorScaleOffset;
        private double startPos;
        private double startVal;
        private readonly float majorScaleLineLength = 6;
        private readonly float minorScaleLineLength = 4;
        /// <summary>
        /// Horizontal gap between the end of a major tick and the right edge of its label; zero
        /// places the text right against the tick.
        /// </summary>
        private readonly float interval = 0;

        public ScaleDock ScaleDock { get; set; } = ScaleDock.Right;

        public StringDock StringDock { get; set; } = StringDock.Center;

        public ScaleOrder ScaleOrder { get; set; } = ScaleOrder.Descend;

        public Graphics Graphic { get; set; } = null;

        public string Unit { get; set; } = "";

        /// <summary>
        /// Defaults give a 10-pixel major step worth 10 units with a minor tick every 5 units. Size
        /// is replaced by RulerControl with the control's own size.
        /// </summary>
        public VerticalScale()
        {
            StartOffset = 3;
            EndOffset = 3;
            PixelPerMajorScale = 10;
            StartValue = 100;
            ValuePerMajorScale = 10;
            ValuePerMinorScale = 5;
            ZoomRatio = 1;
            Minimum = 0;
            Maximum = 100;

            Location = new PointF(0, 0);
            Size = new SizeF(32, 106);

            scalePen = new Pen(Color.Black);
            scaleValueFont = new Font("Arial", 9, FontStyle.Regular);
            scaleValueBrush = new SolidBrush(Color.Black);
        }

        /// <summary>
        /// 눈금자를 그린다
        /// </summary>
        public void Paint()
        {
            if (Graphic != null)
            {
                switch (ScaleDock)
                {
                    case ScaleDock.Right:
                        switch (ScaleOrder)
                        {
                            case ScaleOrder.Ascend:
                                break;
                            case ScaleOrder.Descend:
                                // Major Scale
                                startPos = StartOffset - 1;
                                startVal = StartValue;
                                // Only the tick positions are bounded by Height - EndOffset; label
                                // values are not clamped to Minimum or Maximum. With Height 106
                                // this draws ticks at 2, 12, …, 102, labelled 100 down to 0.
                                while (startPos <= Height - EndOffset)
                                {
                                    // Ticks run leftward from the right edge, so major ticks are 6
                                    // pixels long and minor ticks 4.
                                    Graphic.DrawLine(scalePen, Width, (float)startPos, Width - majorScaleLineLength, (float)startPos);
                                    string text = startVal.ToString() + Unit;
                                    scaleValueSize = Graphic.MeasureString(text, scaleValueFont);

                                    switch (StringDock)
                                    {
                                        case StringDock.Top:
                                            break;
                                        case StringDock.Center:
                                            // The label's right edge sits at the tick's inner end,
                                            // and the label is centred vertically on the tick by
                                            // subtracting half the measured text height.
                                            Graphic.DrawString(text, scaleValueFont, scaleValueBrush, Width - majorScaleLineLength - interval - scaleValueSize.Width, (float)(startPos - scaleValueSize.Height / 2));
                                            break;
                                        case StringDock.Bottom:
                                            break;
                                    }
                                    // The step must be positive, or the position never passes the
                                    // end bound.
                                    startPos += PixelPerMajorScale * ZoomRatio;
                                    startVal -= ValuePerMajorScale;
                                }
                                // Minor Scale
                                startPos = StartOffset - 1;
                                // Minor spacing is the major pixel step scaled by the value ratio:
                                // 10 * 1 * (5 / 10) = 5 pixels. Minor ticks also land under each
                                // major tick, where the longer major tick covers them.
                                minorScaleOffset = PixelPerMajorScale * ZoomRatio * (ValuePerMinorScale / ValuePerMajorScale);
                                while (startPos <= Height - EndOffset)
                                {
                                    Graphic.DrawLine(scalePen, Width, (float)startPos, Width - minorScaleLineLength, (float)startPos);
                                    startPos += minorScaleOffset;
                                }
                                startPos = StartOffset - 1;    // -1: base line
                                while (startPos >= StartOffset)
                                {
                                    Graphic.DrawLine(scalePen, Width, (float)startPos, Width - minorScaleLineLength, (float)startPos);
                                    startPos -= minorScaleOffset;
                                }
                                break;
                        }
                        break;

                    case ScaleDock.Left:
                        switch (ScaleOrder)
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
        /// 눈금자 값에 대한 픽셀 위치를 구한다.
        /// </summary>
        /// <param name="Value">눈금자 값</param>
        /// <returns>픽셀 위치(예: 5.3)</returns>
        public double ScaleValueToPixel(double Value)
        {
            double offset = 0;

            switch (ScaleOrder)
            {
                case ScaleOrder.Ascend:
                    break;
                case ScaleOrder.Descend:
                    // Adds StartOffset without the one-pixel shift used when drawing. Example:
                    // Value 50 gives 3 + (100 - 50) / 10 * 10 = 53, one pixel below the tick drawn
                    // at 52.
                    offset = StartOffset + (StartValue - Value) / ValuePerMajorScale * (PixelPerMajorScale * ZoomRatio);
                    break;
            }

            return offset;
        }

        /// <summary>
        /// 픽셀 위치에 대한 눈금자 값을 구한다.
        /// </summary>
        /// <param name="Offset">픽셀 위치</param>
        /// <returns>눈금자 값</returns>
        public double PixelToScaleValue(float Offset)
        {
            double Value = 0;

            switch (ScaleOrder)
            {
                case ScaleOrder.Ascend:
                    break;
                case ScaleOrder.Descend:
                    // Inverse of ScaleValueToPixel: offset 53 gives 100 - (53 - 3) / 10 * 10 = 50.
                    // Zero PixelPerMajorScale or ZoomRatio gives a division by zero here, and so
                    // does a zero ValuePerMajorScale in ScaleValueToPixel.
                    Value = StartValue - (Offset - StartOffset) / (PixelPerMajorScale * ZoomRatio) * ValuePerMajorScale;
                    break;
            }

            return Value;
        }

        /// <summary>
        /// 시작 오프셋
        /// </summary>
        public double StartOffset { get; set; }

        /// <summary>
        /// 끝 오프셋
        /// </summary>
        public double EndOffset { get; set; }

        /// <summary>
        /// 주요 눈금당 픽셀 수
        /// </summary>
        public double PixelPerMajorScale { get; set; }

        /// <summary>
        /// 시작 값
        /// </summary>
        public double StartValue { get; set; }

        /// <summary>
        /// 주요 눈금당 값
        /// </summary>
        public double ValuePerMajorScale { get; set; }

        /// <summary>
        /// 보조 눈금당 값
        /// </summary>
        public double ValuePerMinorScale { get; set; }

        /// <summary>
        /// 줌 비율
        /// </summary>
        public double ZoomRatio { get; set; }

        /// <summary>
        /// 최소
        /// </summary>
        public double Minimum { get; set; }

        /// <summary>
        /// 최대
        /// </summary>
        public double Maximum { get; set; }

        /// <summary>
        /// 위치
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// X 위치
        /// </summary>
        public float X { get => Location.X; }

        /// <summary>
        /// Y 위치
        /// </summary>
        public float Y { get => Location.Y; }

        /// <summary>
        /// 높이와 너비
        /// </summary>
        public SizeF Size { get; set; }

        /// <summary>
        /// 너비
        /// </summary>
        public float Width { get => Size.Width; }

        /// <summary>
        /// 높이
        /// </summary>
        public float Height { get => Size.Height; }

        /// <summary>
        /// 눈금자에서 표현되는 일정한 간격의 스케일 값
        /// </summary>
        public double VisibleScaleValueOffset { get => (Size.Height - StartOffset - EndOffset) / (PixelPerMajorScale * ZoomRatio) * ValuePerMajorScale; }

        /// <summary>
        /// 눈금자의 끝에 해당하는 스케일 값
        /// </summary>
        public double VisibleMaxScaleValue
        {
            get
            {
                // Start value plus or minus the visible span: the defaults give 0 when descending
                // and 200 when ascending.
                switch (ScaleOrder)
                {
                    case ScaleOrder.Ascend:
                        return StartValue + (Size.Height - StartOffset - EndOffset) / (PixelPerMajorScale * ZoomRatio) * ValuePerMajorScale;
                    case ScaleOrder.Descend:
                        return StartValue - (Size.Height - StartOffset - EndOffset) / (PixelPerMajorScale * ZoomRatio) * ValuePerMajorScale;
                }
                // Reached only for a ScaleOrder value outside the two cases.
                return 0;
            }
        }
    }
}
