/*
 * Draws a horizontal time ruler into an off-screen buffer and then shows that buffer when the
 * control paints. PaintScale runs on a resize, a unit menu choice, a border change, Redraw or
 * LoadProperties. It allocates a buffer the size of the control, runs DrawHorizontalRulerToBuffer
 * on it and calls Refresh, after which OnPaint only copies the buffer to the screen. The drawing
 * reads the scale values inherited from RulerControl, so LoadProperties copies them from a
 * HorizontalScale before painting. A right-click menu switches the labels between milliseconds and
 * seconds, and AdjustScaleValue adds digit grouping to each label.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 水平方向上之标尺控件
    /// </summary>
    public class HorizontalRulerControl:RulerControl
    {
        private readonly double tempRev;

        /// <summary>
        /// These are the shared buffered-graphics context and the buffer that PaintScale draws
        /// into. While the buffer is null, OnPaint draws only the background fill and frame.
        /// </summary>
        private BufferedGraphicsContext Context_HorizontalRuler;

        private BufferedGraphics Bg_HorizontalRuler;

        /// <summary>
        /// These are scratch values that every DrawHorizontalRulerToBuffer call rewrites. leng is
        /// the pixel spacing of major ticks, StartVal is the value of the current tick,
        /// StartPosition is the x of the first major tick and ct is the step counter of the current
        /// loop.
        /// </summary>
        private double leng;

        private double StartVal;

        private double StartPosition;

        private double Ratio;

        private int ct;

        private double scaleval;

        private Graphics tempGraphic;

        private SizeF characterSize;

        /// <summary>
        /// These hold the interval GuiHandler chooses when the zoom is 1 or more. scaleValue is its
        /// step in value and scaleLength is its step in pixels.
        /// </summary>
        private DrawScaleProperties drawScaleProperties;

        private double scaleValue;

        private double scaleLength;

        private readonly ContextMenuStrip rulerMenu;

        /// <summary>
        /// The two click handlers keep only one of these items checked. The drawing code tests the
        /// millisecond item first to choose the label unit.
        /// </summary>
        private readonly ToolStripMenuItem milliSecondToolStripMenuItem;

        private readonly ToolStripMenuItem secondToolStripMenuItem;

        /// <summary>
        /// 水平标尺停靠位置
        /// </summary>
        public HorizontalScaleDock ScaleDock
        {
            get; set;
        }


        /// <summary>
        /// 刻度垂直偏移值
        /// </summary>
        public float ScaleDrawOffset { get; set; } = 3;

        /// <summary>
        /// 边框显示方式
        /// </summary>
        public BorderDisplay BorderDisplay { get; set; } = new BorderDisplay(true);

        /// <summary>
        /// 生成一个水平方向上之标尺控件
        /// </summary>
        public HorizontalRulerControl()
        {
            #region 样式

            // Together these styles make the control paint only in OnPaint and repaint on every
            // resize. OnResize also rebuilds the buffer through PaintScale.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            #endregion

            #region 右键快捷菜单

            rulerMenu = new ContextMenuStrip();
            // Milliseconds are the default label unit.
            milliSecondToolStripMenuItem = new ToolStripMenuItem("ms");
            milliSecondToolStripMenuItem.Checked = true;
            milliSecondToolStripMenuItem.Click += milliSecondToolStripMenuItem_Click;
            rulerMenu.Items.Add(milliSecondToolStripMenuItem);
            secondToolStripMenuItem = new ToolStripMenuItem("sec");
            secondToolStripMenuItem.Checked = false;
            secondToolStripMenuItem.Click += new EventHandler(secondToolStripMenuItem_Click);
            rulerMenu.Items.Add(secondToolStripMenuItem);
            ContextMenuStrip = rulerMenu;
            #endregion

            // These replace the RulerControl defaults, which are 10 for both.
            TimeBase = 7.8125;
            ValuePerScale = 100;
            // Keeps the inherited font size and changes the face to Arial. Label widths and the
            // unit-text width are measured with this font.
            Font = new Font("Arial", Font.Size);

            // Any change to which border sides are shown repaints the ruler.
            BorderDisplay.ValueChanged += borderDisplay_ValueChanged;
        }

        /// <summary>
        /// Left empty so the background is not erased before painting. OnPaint covers the whole
        /// client area itself, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // PaintScale has already drawn everything into the buffer, so painting only copies it.
            // Without a buffer, before the first PaintScale or after Clear, only the fill and
            // frame appear.
            if (Bg_HorizontalRuler != null)
            {
                Bg_HorizontalRuler.Render(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(BackgroundColor, 0, 0, Width, Height);
                e.Graphics.DrawRectangle(MarginColor, 0, 0, Width - 1, Height - 1);
            }


        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // The buffer is sized to the control, so it has to be rebuilt after each resize.
            PaintScale();
        }
        #region 右键选单之操作动作

        /// <summary>
        /// Both menu handlers set the checks and redraw, so the labels switch units at once.
        /// </summary>
        void secondToolStripMenuItem_Click(object sender, EventArgs e)
        {
            secondToolStripMenuItem.Checked = true;
            milliSecondToolStripMenuItem.Checked = false;
            PaintScale();
        }

        void milliSecondToolStripMenuItem_Click(object sender, EventArgs e)
        {
            secondToolStripMenuItem.Checked = false;
            milliSecondToolStripMenuItem.Checked = true;
            PaintScale();
        }
        #endregion

        /// <summary>
        /// 处理边框显示发生变化时之行为
        /// </summary>
        void borderDisplay_ValueChanged(object sender, EventArgs e)
        {
            PaintScale();
        }

        #region 处理刻度内容

        /// <summary>
        /// Adds digit grouping to a numeric label string, using the group separator of the current
        /// culture. With a dot and all-zero decimals, the integer part is grouped when it is longer
        /// than three characters, so "1500.000" becomes "1,500"; otherwise Value is returned
        /// unchanged, so "0.000" stays "0.000". With non-zero decimals and at least four characters
        /// before the dot, the number is grouped and keeps its decimal count, so "1234.5" becomes
        /// "1,234.5". Without a dot, strings longer than three characters are grouped, so "2000"
        /// becomes "2,000".
        /// </summary>
        private string AdjustScaleValue(string Value)
        {
            string decimalPart = "";
            int point = -1;
            double rValue;
            if (Value.Contains("."))
            {
                point = Value.IndexOf(".");
                decimalPart = Value.Substring(point + 1, Value.Length - (point + 1));
                //小数是否全为0
                if (decimalPart.Trim('0').Length == 0)
                {
                    decimalPart = Value.Substring(0, point);
                    if (decimalPart.Length > 3)
                    {
                        rValue = Convert.ToDouble(decimalPart);
                        decimalPart = rValue.ToString("N0");
                    }
                    else
                        decimalPart = Value;
                }
                else
                {
                    if (point >= 4)
                    {
                        rValue = Convert.ToDouble(Value);
                        decimalPart = rValue.ToString("N" + (Value.Length - (point + 1)).ToString());
                    }
                    else
                        decimalPart = Value;
                }
            }
            else
            {
                if (Value.Length > 3)
                {
                    rValue = Convert.ToDouble(Value);
                    decimalPart = rValue.ToString("N0");
                }
                else
                    decimalPart = Value;
            }
            return decimalPart;
        }
        #endregion

        /// <summary>
        /// 绘制边框
        /// </summary>
        private void PaintBorder(Graphics g)
        {
            // All draws one full rectangle. Otherwise each selected side is drawn on its own, with
            // the right and bottom lines at Width - 1 and Height - 1 so they stay inside the
            // client area.
            if (BorderDisplay.All)
            {
                g.DrawRectangle(MarginColor, 0, 0, Width - 1, Height - 1);
            }
            else
            {
                if (BorderDisplay.Top)
                    g.DrawLine(MarginColor, 0, 0, Width, 0);
                if (BorderDisplay.Bottom)
                    g.DrawLine(MarginColor, 0, Height - 1, Width, Height - 1);
                if (BorderDisplay.Left)
                    g.DrawLine(MarginColor, 0, 0, 0, Height); 
                if (BorderDisplay.Right)
                    g.DrawLine(MarginColor, Width - 1, 0, Width - 1, Height);
            }
        }

        /// <summary>
        /// 绘制水平标尺
        /// </summary>
        private void DrawHorizontalRulerToBuffer(Graphics g)
        {
            // The area is filled and framed first so that ticks and labels are painted on top.
            // Major ticks are 6 pixels tall and minor ticks are 4, both rising from the bottom
            // edge, and labels sit 17 pixels above the bottom.
            g.FillRectangle(BackgroundColor, 0, 0, Width, Height);
            PaintBorder(g);
            ct = 0;
            leng = PixelPerScale * CurrentRatio;
            StartVal = 0;
            StartPosition = 0;
            if (StartValue.Equals(0))
            {
                StartVal = 0;
                StartPosition = 0;
            }
            else
            {
                StartVal = ((int)(StartValue / ValuePerScale) * ValuePerScale);
                StartPosition = ((StartVal - StartValue) / (ValuePerScale) * leng);
            }
            StartPosition += StartOffset;

            // At a zoom of 1 or more, GuiHandler chooses the spacing. Below 1, a fixed table of
            // multiples of ValuePerScale is used instead.
            if (CurrentRatio >= 1)
            {
                // The text width of the largest value is one input GuiHandler uses to choose the
                // interval. The width passed excludes both offsets and a few pixels of margin.
                characterSize = g.MeasureString(MaximunValue.ToString(), Font);
                drawScaleProperties = GuiHandler.GetHorizontalDrawScale(StartValue, Width - 6 + 1 - StartOffset - EndOffset, PixelPerScale, ValuePerScale, CurrentRatio,
                    ZoomRatio, TimeBase, characterSize);
                scaleValue = drawScaleProperties.IntervalValue;
                scaleLength = drawScaleProperties.IntervalLength;
                // Aligns the start to the interval by truncating toward zero. For example,
                // StartValue 250, scaleValue 100, ValuePerScale 100, leng 40 and StartOffset 3
                // give StartVal 200 and StartPosition -20 + 3 = -17, so the first major tick lies
                // just past the left edge.
                StartVal = ((int)(StartValue / scaleValue) * scaleValue);
                StartPosition = ((StartVal - StartValue) / (ValuePerScale) * leng);
                StartPosition += StartOffset;

                // Draws major ticks from StartPosition until they pass the right edge. A label is
                // drawn only while the tick value is below MaximunValue and the tick lies to the
                // right of the unit text, which is painted at StartOffset at the end.
                while ((ct * scaleLength + StartPosition) < Width)
                {
                    g.DrawLine(ScaleColor, (float)(scaleLength * ct + StartPosition), Height, (float)(scaleLength * ct + StartPosition), (Height - 6));
                    if (StartVal < MaximunValue)
                    {
                        if (milliSecondToolStripMenuItem.Checked)
                        {
                            if ((scaleLength * ct + StartPosition) > g.MeasureString("ms", Font).Width)
                            {
                                g.DrawString(AdjustScaleValue(StartVal.ToString()), Font, StringColor, (float)(scaleLength * ct + StartPosition),
                                             (Height - 17));
                            }
                        }
                        else if (secondToolStripMenuItem.Checked)
                        {
                            if ((scaleLength * ct + StartPosition) > g.MeasureString("sec", Font).Width)
                            {
                                // Seconds are formatted with three decimals before grouping, so
                                // with a dot decimal separator 1500 ms is shown as 1.500.
                                g.DrawString(AdjustScaleValue((StartVal / 1000).ToString("F3")), Font, StringColor, (float)(scaleLength * ct + StartPosition),
                                             (Height - 17));
                            }
                        }

                    }
                    ct++;
                    StartVal += scaleValue;
                }
                // GuiHandler gives the number of minor divisions in each major interval. The two
                // loops below step by scaleLength divided by that count and go one step past each
                // edge, so partial divisions are still drawn.
                int scaleIntervalCount = GuiHandler.GetIntervalCount(scaleValue);
                ct = 0;

                #region 往左延伸
                while ((StartPosition - ct * scaleLength / scaleIntervalCount) > 0 - scaleLength / scaleIntervalCount)
                {
                    g.DrawLine(ScaleColor, (float)(StartPosition - ct * scaleLength / scaleIntervalCount), Height, (float)(StartPosition - ct * scaleLength / scaleIntervalCount), (Height - 4));
                    ct++;
                }
                #endregion

                ct = 0;
                #region 往右延伸
                while ((StartPosition + ct * scaleLength / scaleIntervalCount) < Width + scaleLength / scaleIntervalCount)
                {
                    g.DrawLine(ScaleColor, (float)(StartPosition + ct * scaleLength / scaleIntervalCount), Height, (float)(StartPosition + ct * scaleLength / scaleIntervalCount), (Height - 4));
                    ct++;
                }
                #endregion

            }
            else
            {
                // When zoomed out, the test ValuePerScale / CurrentRatio >= k * ValuePerScale is
                // the same as 1 / CurrentRatio >= k. Each branch then multiplies PixelPerScale by
                // its factor times CurrentRatio. For example, CurrentRatio 0.125 gives 1 /
                // CurrentRatio = 8, so scaleval is 10 * ValuePerScale and leng is PixelPerScale *
                // 10 / 8, which is 1.25 times PixelPerScale. Below a factor of 4, scaleval is
                // ValuePerScale / CurrentRatio and leng stays PixelPerScale.
                leng = PixelPerScale;
                scaleval = 0;
                if ((ValuePerScale / CurrentRatio) >= (64 * ValuePerScale))
                {
                    scaleval = 100 * ValuePerScale;
                    leng = leng * 100 / (ValuePerScale / CurrentRatio / ValuePerScale);
                }
                else if ((ValuePerScale / CurrentRatio) >= (32 * ValuePerScale))
                {
                    scaleval = 50 * ValuePerScale;
                    leng = leng * 50 / (ValuePerScale / CurrentRatio / ValuePerScale);
                }
                else if ((ValuePerScale / CurrentRatio) >= (16 * ValuePerScale))
                {
                    scaleval = 20 * ValuePerScale;
                    leng = leng * 20 / (ValuePerScale / CurrentRatio / ValuePerScale);
                }
                else if ((ValuePerScale / CurrentRatio) >= (8 * ValuePerScale))
                {
                    scaleval = 10 * ValuePerScale;
                    leng = leng * 10 / (ValuePerScale / CurrentRatio / ValuePerScale);
                }
                else if ((ValuePerScale / CurrentRatio) >= (4 * ValuePerScale))
                {
                    scaleval = 5 * ValuePerScale;
                    leng = leng * 5 / (ValuePerScale / CurrentRatio / ValuePerScale);
                }
                else
                {
                    scaleval = ValuePerScale / CurrentRatio;
                }
                StartVal = ((int)(StartValue / scaleval) * scaleval);
                // This is the same alignment as in the upper branch, but the pixel offset is
                // scaled by scaleval rather than ValuePerScale.
                StartPosition = StartOffset + ((StartVal - StartValue) / (scaleval) * leng);

                #region 往右延伸
                // Major ticks with labels, stepping leng pixels and scaleval in value each time.
                while ((ct * leng + StartPosition) < Width)
                {
                    g.DrawLine(ScaleColor, (float)(leng * ct + StartPosition), Height, (float)(leng * ct + StartPosition), (Height - 6));
                    if (StartVal < MaximunValue)
                    {
                        if (milliSecondToolStripMenuItem.Checked)
                        {
                            if ((leng * ct + StartPosition) > g.MeasureString("ms", Font).Width)
                                g.DrawString(AdjustScaleValue(StartVal.ToString()), Font, StringColor, (float)(leng * ct + StartPosition), (Height - 17));
                        }
                        else if (secondToolStripMenuItem.Checked)
                        {
                            if ((leng * ct + StartPosition) > g.MeasureString("sec", Font).Width)
                                g.DrawString(AdjustScaleValue(((StartVal) / 1000).ToString()), Font, StringColor, (float)(leng * ct + StartPosition),
                                             (Height - 17));

                        }
                    }
                    ct++;
                    StartVal = StartVal + scaleval;
                }
                #endregion

                ct = 0;
                #region 往左延伸
                // Minor ticks here step leng / ZoomRatio pixels and scaleval / ZoomRatio in value,
                // and they are labelled too. With ZoomRatio 2, a minor tick falls halfway between
                // major ticks. StartVal is reset so this sweep starts from the aligned value.
                StartVal = ((int)(StartValue / scaleval) * scaleval);
                while ((StartPosition - ct * leng / ZoomRatio) > 0 - leng / ZoomRatio)
                {
                    g.DrawLine(ScaleColor, (float)(StartPosition - ct * leng / ZoomRatio), Height, (float)(StartPosition - ct * leng / ZoomRatio), (Height - 4));
                    if (milliSecondToolStripMenuItem.Checked)
                    {
                        if ((StartPosition - ct * leng / ZoomRatio) > g.MeasureString("ms", Font).Width)
                            g.DrawString(AdjustScaleValue(StartVal.ToString()), Font, StringColor, (float)(StartPosition - ct * leng / ZoomRatio), (Height - 17));
                    }
                    else if (secondToolStripMenuItem.Checked)
                    {
                        if ((StartPosition - ct * leng / ZoomRatio) > g.MeasureString("sec", Font).Width)
                            g.DrawString(AdjustScaleValue(((StartVal) / 1000).ToString()), Font, StringColor, (float)(StartPosition - ct * leng / ZoomRatio), (Height - 17));

                    }
                    // The value counts down in step with the position moving left.
                    StartVal = StartVal - scaleval / ZoomRatio;
                    ct++;
                }
                #endregion

                ct = 0;
                #region 往右延伸
                // StartVal is reset again so the rightward sweep counts up from the aligned value.
                // Its tick at ct 0 repeats the one the leftward sweep drew.
                StartVal = ((int)(StartValue / scaleval) * scaleval);
                while ((StartPosition + ct * leng / ZoomRatio) < Width + leng / ZoomRatio)
                {
                    g.DrawLine(ScaleColor, (float)(StartPosition + ct * leng / ZoomRatio), Height, (float)(StartPosition + ct * leng / ZoomRatio), (Height - 4));
                    if (milliSecondToolStripMenuItem.Checked)
                    {
                        if ((StartPosition + ct * leng / ZoomRatio) > g.MeasureString("ms", Font).Width)
                            g.DrawString(AdjustScaleValue(StartVal.ToString()), Font, StringColor, (float)(StartPosition + ct * leng / ZoomRatio), (Height - 17));
                    }
                    else if (secondToolStripMenuItem.Checked)
                    {
                        if ((StartPosition + ct * leng / ZoomRatio) > g.MeasureString("sec", Font).Width)
                            g.DrawString(AdjustScaleValue(((StartVal) / 1000).ToString()), Font, StringColor, (float)(StartPosition + ct * leng / ZoomRatio), (Height - 17));

                    }
                    StartVal = StartVal + scaleval / ZoomRatio;
                    ct++;
                }
                #endregion
            }

            // The unit name is drawn last, at StartOffset. Tick labels closer to the left edge
            // than its measured width were skipped, so they do not overlap it.
            if (milliSecondToolStripMenuItem.Checked)
                g.DrawString("ms", Font, StringColor, (float)StartOffset, (Height - 17));
            else if (secondToolStripMenuItem.Checked)
                g.DrawString("sec", Font, StringColor, (float)StartOffset, (Height - 17));
        }

        /// <summary>
        /// 绘制水平方向上之标尺
        /// </summary>
        public override void PaintScale()
        {
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            // MaximumBuffer is set just above the control size so that the allocation below fits
            // within the context's buffer limit.
            Context_HorizontalRuler = BufferedGraphicsManager.Current;
            Context_HorizontalRuler.MaximumBuffer = new Size(Width + 1, Height + 1);
            // This Graphics only supplies the device for the allocation and is disposed after
            // Refresh. All drawing goes to the buffer's own Graphics.
            tempGraphic = CreateGraphics();
            // A new buffer is allocated on every call, and the old one is disposed before it is
            // replaced.
            Bg_HorizontalRuler?.Dispose();
            Bg_HorizontalRuler = Context_HorizontalRuler.Allocate(tempGraphic, new Rectangle(0, 0, Width, Height));
            DrawHorizontalRulerToBuffer(Bg_HorizontalRuler.Graphics);
            // Refresh invalidates the control and repaints it at once, and OnPaint then renders
            // the new buffer.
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
        /// Lets callers repaint after they change the scale properties directly.
        /// </summary>
        public void Redraw()
        {
            PaintScale();
        }

        /// <summary>
        /// Copies the zoom and scale values from a HorizontalScale before redrawing, because
        /// DrawHorizontalRulerToBuffer reads only the control's own properties.
        /// </summary>
        public void LoadProperties(HorizontalScale HScale)
        {
            CurrentRatio = HScale.CurrentRatio;
            EndOffset = HScale.EndOffset;
            MaximunValue = HScale.MaximunValue;
            Pivot = HScale.Pivot;
            PixelPerScale = HScale.PixelPerScale;
            StartOffset = HScale.StartOffset;
            StartValue = HScale.StartValue;
            ValuePerScale = HScale.ValuePerScale;
            ZoomInLevel = HScale.ZoomInLevel;
            ZoomOutLevel = HScale.ZoomOutLevel;
            ZoomRatio = HScale.ZoomRatio;
            PaintScale();
            Ratio = ValuePerScale;
        }

        /// <summary>
        /// Drops the buffer, so the next paint shows only the background fill and frame until
        /// PaintScale runs again.
        /// </summary>
        public void Clear()
        {
            Bg_HorizontalRuler = null;
            Refresh();
        }
    }
}
