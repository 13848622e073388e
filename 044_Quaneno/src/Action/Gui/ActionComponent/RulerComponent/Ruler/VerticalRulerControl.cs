/*
 * Draws a vertical percentage ruler whose labels count down from a start value at the top.
 * AdjustScaleFormat sets the pixels per scale from the control height, then picks a label step
 * that fits the measured text height. PaintScale then renders the ruler into an off-screen buffer
 * through DrawVerticalRulerToBuffer, and OnPaint copies that buffer to the screen. Resizing and
 * LoadProperties both run this sequence again. Until a buffer exists, OnPaint draws only the
 * background and border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler
{
    public class VerticalRulerControl :  RulerControl
    {
        private BufferedGraphicsContext Context_VerticalRuler;
        private BufferedGraphics Bg_VerticalRuler;
        private readonly double tempRev = 0;
        private SizeF ScaleValueMinimunSize;
        
        private double leng;
        private double StartVal;
        private double StartPosition;
        private SizeF StringSize;
        private double DrawPixelPerScale;//用於繪製實時的PixelPerScale
        private double DrawValuePerScale;//用於繪製實時的ValuePerScale
        private Graphics tempGraphic;

        public Scale.VerticalScale Property { get; set; }
        public VerticalRulerControl()
        {
            // These styles route all drawing through OnPaint with double buffering, and
            // ResizeRedraw repaints the whole control after any size change.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            Font = new Font("Arial", this.Font.Size);
        }
        public VerticalRulerControl(Scale.VerticalScale VScale)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            Property = VScale;
            // Sets fixed defaults: labels start at 100 at the top, with a 10-pixel margin above
            // and below the scale.
            Property.StartValue = 100;
            Property.StartOffset = 10;
            Property.MaximunValue = 100;
            // The height minus both margins is spread over MaximunValue / ValuePerScale steps. For
            // example, a height of 220 with ValuePerScale 10 gives (220 - 20) / 10 = 20 pixels per
            // step.
            Property.PixelPerScale = ((Height) - 2 * Property.StartOffset) / (Property.MaximunValue / Property.ValuePerScale);
            DrawPixelPerScale = ((Height) - 2 * Property.StartOffset) / (Property.MaximunValue / Property.ValuePerScale);
            DrawValuePerScale = Property.MaximunValue / Property.ValuePerScale;
            Font = new Font("Arial", this.Font.Size);
        }
        /// <summary>
        /// Left empty so the background is not erased before OnPaint, which always covers the full
        /// area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Caches the height of a three-digit string for AdjustScaleFormat to use when choosing
            // the label step.
            StringSize = e.Graphics.MeasureString("000", Font);
            if (Bg_VerticalRuler != null)
            {
                Bg_VerticalRuler.Render(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(BackgroundColor, 0, 0, Width, Height);
                e.Graphics.DrawRectangle(MarginColor, 0, 0, Width - 1, Height - 1);
            }
        }
        public void AdjustScaleFormat()
        {
            if (Property == null)
                return;
            // The first adjustment can run before any paint, so the text is measured here when it
            // has not been measured yet.
            if (StringSize.Height == 0)
            {
                var g = CreateGraphics();
                StringSize = g.MeasureString("000", Font);
                g.Dispose();
            }
            // The thresholds below compare the total text height of one label per step with the
            // control height. The more crowded the labels, the coarser the step multiplier, from
            // ten times down to one tenth.
            Property.PixelPerScale = ((Height) - 2 * Property.StartOffset) / (Property.MaximunValue / Property.ValuePerScale);
            if (StringSize.Height == 0)
            {
                DrawValuePerScale = Property.ValuePerScale * 2;
                DrawPixelPerScale = Property.PixelPerScale * 2;
            }
            else
            {
                //10: VPS
                if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 0.3 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale * 10;
                    DrawPixelPerScale = Property.PixelPerScale * 10;
                }
                //5: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 0.8 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale * 5;
                    DrawPixelPerScale = Property.PixelPerScale * 5;
                }
                //2: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 2 > Height)
                {
                    // Example: text height 14 with 10 steps gives 140, which fails the 0.3 and 0.8
                    // tests (42 and 112 are not above 220) but passes the 2 test (280). The labels
                    // are then placed every 20 units and every 40 pixels.
                    DrawValuePerScale = Property.ValuePerScale * 2;
                    DrawPixelPerScale = Property.PixelPerScale * 2;
                }
                //1: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 2.8 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale / 1;
                    DrawPixelPerScale = Property.PixelPerScale / 1;
                }
                //0.5: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 4.3 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale / 2;
                    DrawPixelPerScale = Property.PixelPerScale / 2;
                }
                //0.2: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 8 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale / 5;
                    DrawPixelPerScale = Property.PixelPerScale / 5;
                }
                //0.1: VPS
                else if (StringSize.Height * (Property.MaximunValue / Property.ValuePerScale) * 10 > Height)
                {
                    DrawValuePerScale = Property.ValuePerScale / 10;
                    DrawPixelPerScale = Property.PixelPerScale / 10;
                }
                //0.1: VPS
                else
                {
                    // This branch uses the same tenth as the one before it, so the step never
                    // becomes finer than a tenth of ValuePerScale.
                    DrawValuePerScale = Property.ValuePerScale / 10;
                    DrawPixelPerScale = Property.PixelPerScale / 10;
                }
            }
            PaintScale();
        }
        protected override void OnResize(EventArgs eventargs)
        {
            // A resize changes the pixels per step, so the step is recomputed and the buffer
            // repainted.
            AdjustScaleFormat();

        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        private  void DrawVerticalRulerToBuffer(Graphics g)
        {
            g.FillRectangle(BackgroundColor, 0, 0, Width, Height);
            g.DrawRectangle(MarginColor, 0, 0, Width - 1, Height - 1);
            ScaleValueMinimunSize = g.MeasureString(Property.MaximunValue.ToString(), Font);
            // Sets the pixel distance between successive labels: the drawing step scaled by the
            // current ratio.
            leng = DrawPixelPerScale*Property.CurrentRatio;
            
            StartVal = Property.StartValue;
            StartPosition = 0;

            if (Property.StartValue == Property.MaximunValue)
            {
                StartVal = Property.MaximunValue;
                StartPosition = 0;
            }
            else
            {
                // A fractional start value is rounded up to the next whole label above it. For
                // example, 87.3 becomes 88, placed at (87.3 - 88) / 20 * 40 = -1.4 pixels with
                // step 20 and leng 40, and then shifted down by StartOffset.
                if (!(Property.StartValue % 1 == 0))
                    StartVal = (int)(Property.StartValue + 1);
                else
                    StartVal = (int)Property.StartValue;
                StartPosition = ((Property.StartValue - StartVal) / DrawValuePerScale * leng);
            }

            StartPosition += Property.StartOffset;
            // This guard runs after the background is drawn, so a zero or negative step leaves an
            // empty ruler rather than labels.
            if (DrawPixelPerScale <= 0)
                return;
            // A positive spacing is required, since otherwise StartPosition would never pass
            // Height and the loop would not end.
            if (leng > 0)
            {
                while (StartPosition <= Height)
                {
                    // Draws a 3-pixel tick at the right edge, one pixel above the label's centre
                    // line.
                    g.DrawLine(ScaleColor, (float)(Width - 3), (float)(StartPosition - 1), (float)Width, (float)(StartPosition - 1));
                    if (StartVal == Property.MaximunValue)
                    {
                        // The maximum value is drawn with a fixed left offset. Other labels are
                        // right-aligned 13 pixels from the edge, using the width of the number
                        // without the percent sign.
                        g.DrawString("100%", Font, StringColor,Width - 38,(float)StartPosition - ScaleValueMinimunSize.Height / 2 - 1);
                    }
                    else
                    {
                        // The loop stops at a label that lands exactly on zero. Values that skip
                        // past zero keep being drawn until the bottom edge is reached.
                        if (StartVal == 0)
                        {
                            ScaleValueMinimunSize = g.MeasureString(StartVal.ToString(System.Globalization.CultureInfo.InvariantCulture), Font);
                            g.DrawString(StartVal.ToString() + "%", Font,StringColor,Width - ScaleValueMinimunSize.Width - 13,(float)StartPosition - ScaleValueMinimunSize.Height / 2 - 1);
                            break;
                        }
                        ScaleValueMinimunSize = g.MeasureString(StartVal.ToString(System.Globalization.CultureInfo.InvariantCulture), Font);
                        g.DrawString(StartVal.ToString() + "%", Font,StringColor,Width - ScaleValueMinimunSize.Width - 13,(float)StartPosition - ScaleValueMinimunSize.Height / 2 - 1);
                    }
                    StartPosition += leng;
                    StartVal -= DrawValuePerScale;
                }
            }
        }
        public override void PaintScale()
        {
            // A control with zero width or height has no area to allocate a buffer for, so
            // painting is skipped.
            if (Width <= 0 || Height <= 0)
                return;
            Context_VerticalRuler = BufferedGraphicsManager.Current;
            Context_VerticalRuler.MaximumBuffer = new Size(Width + 1, Height + 1);
            tempGraphic = CreateGraphics();
            // The previous buffer is released before a new one of the current size replaces it.
            if (Bg_VerticalRuler != null)
                Bg_VerticalRuler.Dispose();
            Bg_VerticalRuler = Context_VerticalRuler.Allocate(tempGraphic, new Rectangle(0, 0, Width, Height));
            DrawVerticalRulerToBuffer(Bg_VerticalRuler.Graphics);
            // Refresh forces OnPaint to run at once, so the newly drawn buffer appears without
            // waiting for another invalidation.
            Refresh();
            tempGraphic.Dispose();
        }
        public override double PixelToScaleValue(double Offset)
        {
            return tempRev;
        }
        public override double ScaleValueToPixel(double Offset)
        {
            return tempRev;
        }
        /// <summary>
        /// Replaces the scale settings, recomputes the tick step and repaints at once.
        /// </summary>
        public void LoadProperties(Scale.VerticalScale VScale)
        {
            Property = VScale;
            AdjustScaleFormat();
        }
    }
}
