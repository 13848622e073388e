/*
 * Draws a horizontal ruler into an off-screen buffer and copies that buffer to the screen when the
 * control paints. PaintScale allocates a fresh BufferedGraphics and DrawHorizontalRulerToBuffer
 * fills it with background, border, major ticks with labels, short fill ticks and a unit text.
 * Refresh then makes OnPaint render the result. Resizing, border flag changes, unit menu clicks,
 * LoadProperties and Redraw all lead to PaintScale. The numbers come from the inherited scale and
 * zoom properties, usually copied from a HorizontalScale. A context menu switches the labels
 * between raw values marked "ms" and values divided by 1000 marked "sec".
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using Quaneno.Action.Gui.ActionComponent.RulerComponent.Scale;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler
{
    public class HorizontalRulerControl : RulerControl
    {
        /*************************************
         * 用於支援重畫用的 field or property。
         ************************************/
        private BufferedGraphicsContext Context_HorizontalRuler;
        /// <summary>
        /// Off-screen image of the whole ruler. It is null until PaintScale runs on a control with
        /// non-zero size, and again after Clear; OnPaint checks it to choose between rendering the
        /// image and a plain fallback.
        /// </summary>
        private BufferedGraphics Bg_HorizontalRuler;
        /// <summary>
        /// Pixel distance between major ticks for the draw in progress; it is recomputed at the
        /// start of each draw.
        /// </summary>
        private double leng;
        private double StartVal;
        private double StartPosition;
        private double Ratio;
        /// <summary>
        /// Loop counter shared by every tick loop; each loop sets it to 0 first.
        /// </summary>
        private int ct;
        private double scaleval;
        private Graphics tempGraphic;
        private SizeF characterSize;
        private DrawScaleProperties drawScaleProperties;
        /// <summary>
        /// When CurrentRatio is at least 1, these hold the value step and pixel step of the major
        /// ticks, taken from GUIService.GetHorizontalDrawScale.
        /// </summary>
        private double scaleValue;
        private double scaleLength;
        private readonly ContextMenuStrip rulerMenu;
        /// <summary>
        /// The Checked state of these two items is the only record of the unit mode, and the draw
        /// code reads it to choose the label form.
        /// </summary>
        private readonly ToolStripMenuItem milliSecondToolStripMenuItem;
        private readonly ToolStripMenuItem secondToolStripMenuItem;

        public HorizontalScaleDock ScaleDock { get; set; } = HorizontalScaleDock.Down;
        public float ScaleDrawOffset { get; set; } = 3;
        public BorderDisplay BorderDisplay { get; set; } = new BorderDisplay(true);

        public HorizontalRulerControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // The ruler starts in ms mode. Each item's click handler checks its own item and
            // unchecks the other, so exactly one of the two stays checked.
            rulerMenu = new ContextMenuStrip();
            milliSecondToolStripMenuItem = new ToolStripMenuItem("ms") { Checked = true };
            milliSecondToolStripMenuItem.Click += new EventHandler(milliSecondToolStripMenuItem_Click);
            this.rulerMenu.Items.Add(milliSecondToolStripMenuItem);
            secondToolStripMenuItem = new ToolStripMenuItem("sec") { Checked = false };
            secondToolStripMenuItem.Click += new EventHandler(secondToolStripMenuItem_Click);
            this.rulerMenu.Items.Add(secondToolStripMenuItem);
            this.ContextMenuStrip = rulerMenu;

            // These replace the base class defaults of 10 and 10. LoadProperties later overwrites
            // ValuePerScale but not TimeBase.
            TimeBase = 7.8125;
            ValuePerScale = 100;
            // Keeps the current font size but switches the family to Arial. The label font also
            // drives the MeasureString checks in the draw code.
            this.Font = new Font("Arial", this.Font.Size);
            // Only this BorderDisplay instance is subscribed. If a different BorderDisplay is
            // assigned to the property later, changes to it do not trigger a repaint.
            this.BorderDisplay.ValueChanged += borderDisplay_ValueChanged;
        }

        /// <summary>
        /// Left empty so no separate background erase happens. OnPaint covers the whole area
        /// anyway, with either the buffer or the fallback fill.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Copies the prepared buffer to the screen. Without a buffer it draws only the background
        /// and a full border, with no ticks.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.Bg_HorizontalRuler != null)
            {
                this.Bg_HorizontalRuler.Render(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(BackgroundColor, 0, 0, this.Width, this.Height);
                e.Graphics.DrawRectangle(MarginColor, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Rebuilds the buffer at the new size, because a buffer allocated earlier still has the
        /// old dimensions.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.PaintScale();
        }

        private readonly double tempRev = 0;

        /// <summary>
        /// Switches the labels to seconds, which shows each value divided by 1000, and repaints.
        /// </summary>
        private void secondToolStripMenuItem_Click(object sender, EventArgs e)
        {
            secondToolStripMenuItem.Checked = true;
            milliSecondToolStripMenuItem.Checked = false;
            this.PaintScale();
        }

        private void milliSecondToolStripMenuItem_Click(object sender, EventArgs e)
        {
            secondToolStripMenuItem.Checked = false;
            milliSecondToolStripMenuItem.Checked = true;
            this.PaintScale();
        }

        private void borderDisplay_ValueChanged(object sender, EventArgs e)
        {
            PaintScale();
        }

        /// <summary>
        /// Adds digit grouping to a numeric label only when it is long enough to need it, using the
        /// N formats of the current culture. Example traces with comma grouping: "250" stays "250";
        /// "5000" becomes "5,000"; "1000.000" has an all-zero fraction, so its integer part gives
        /// "1,000"; "100.0" has an integer part of only three digits and comes back unchanged;
        /// "12.5" has its point before index 4 and stays as it is; "1234.50" becomes "1,234.50".
        /// </summary>
        private string AdjustScaleValue(string Value)
        {
            string tempStr;
            int tempInt;
            if (Value.Contains("."))
            {
                tempInt = Value.IndexOf(".");  //count= the position(start from 0) of "." in string
                tempStr = Value.Substring(tempInt + 1, Value.Length - (tempInt + 1));
                // A fraction made only of zeros is treated as a whole number.
                if (tempStr.TrimEnd('0').Length == 0)       //若小數點後為0，則為整數
                {
                    tempStr = Value.Substring(0, tempInt);
                    tempStr = tempStr.Length <= 3 ? Value : System.Convert.ToDouble(tempStr).ToString("N0");    //N0=> "999,999,999"
                }
                else
                {
                    // The decimal count in the N format equals the number of digits after the
                    // point, so no digits are dropped or padded.
                    tempStr = tempInt < 4 ? Value : System.Convert.ToDouble(Value).ToString("N" + (Value.Length - (tempInt + 1)).ToString()); //N+n=> "99x,xxx,xxx," 
                }
            }
            else
            {
                tempStr = Value.Length <= 3 ? Value : System.Convert.ToDouble(Value).ToString("N0");          //N0=> "999,999,999"
            }
            return tempStr;
        }

        /// <summary>
        /// The full rectangle uses Width-1 and Height-1 because DrawRectangle also covers the right
        /// and bottom edge pixels. The separate lines let the border appear on only some sides.
        /// </summary>
        private void PaintBorder(Graphics g)
        {
            if (this.BorderDisplay.All)
                g.DrawRectangle(MarginColor, 0, 0, this.Width - 1, this.Height - 1);

            else
            {
                if (this.BorderDisplay.Top)
                    g.DrawLine(MarginColor, 0, 0, this.Width, 0);
                if (this.BorderDisplay.Bottom)
                    g.DrawLine(MarginColor, 0, this.Height - 1, this.Width, this.Height - 1);
                if (this.BorderDisplay.Left)
                    g.DrawLine(MarginColor, 0, 0, 0, this.Height);
                if (this.BorderDisplay.Right)
                    g.DrawLine(MarginColor, this.Width - 1, 0, this.Width - 1, this.Height);
            }
        }

        /// <summary>
        /// Paints the whole ruler in order: background, border, ticks with labels, then the unit
        /// text. Each tick's x position is a start position plus a count times a step. Ticks rise
        /// from the bottom edge, 6 px for major ticks and 4 px for fill ticks, and labels sit 17 px
        /// above the bottom.
        /// </summary>
        private void DrawHorizontalRulerToBuffer(Graphics g)
        {

            g.FillRectangle(BackgroundColor, 0, 0, this.Width, this.Height);    // background color

            PaintBorder(g);

            //************************************************************************************************************
            ct = 0;
            leng = PixelPerScale * CurrentRatio;
            StartVal = 0;
            StartPosition = 0;
            if (this.StartValue == 0)
            {
                StartVal = 0;
                StartPosition = 0;
            }
            else
            {
                StartVal = (int)(StartValue / ValuePerScale) * ValuePerScale;
                StartPosition = (StartVal - StartValue) / ValuePerScale * leng;
            }
            StartPosition = StartPosition + StartOffset;

            ///////////////////////////////////////////////////////////////////////////////////////////////////
            //以上是為了讓DrawScaleValue能夠從第一個輔助刻度上顯示刻度值。    
            ///////////////////////////////////////////////////////////////////////////////////////////////////
            if (CurrentRatio >= 1)
            {
                characterSize = g.MeasureString(this.MaximunValue.ToString(CultureInfo.InvariantCulture), this.Font);
                // The width passed is what remains between StartOffset and EndOffset after a
                // further 5 pixels. It is passed together with the measured size of MaximunValue's
                // text.
                drawScaleProperties = GUIService.GetHorizontalDrawScale(this.StartValue, this.Width - 6 + 1 - this.StartOffset - this.EndOffset,
                                                                            this.PixelPerScale, this.ValuePerScale, this.CurrentRatio, this.ZoomRatio, characterSize);
                scaleValue = drawScaleProperties.IntervalValue;
                scaleLength = drawScaleProperties.IntervalLength;
                /////////////////////////////////////////////////////////// ////////////////////////////////////////////////
                //以上是為了讓DrawScaleValue能夠從第一個輔助刻度上顯示刻度值。  
                ///////////////////////////////////////////////////////////////////////////////////////////////////
                StartVal = (int)(StartValue / scaleValue) * scaleValue;
                // StartVal has been rounded toward zero to a multiple of scaleValue, and this
                // places it relative to StartOffset. Example: StartValue 250, scaleValue 100,
                // ValuePerScale 100 and leng 40 give StartVal 200 and StartPosition of StartOffset
                // minus 20. The first major tick therefore falls 20 px left of the offset and is
                // labelled 200.
                StartPosition = (StartVal - StartValue) / ValuePerScale * leng;
                StartPosition = StartPosition + StartOffset;
                while (ct * scaleLength + StartPosition < this.Width)
                { //依倍率繪製刻度長度及標尺數值
                    g.DrawLine(ScaleColor, (float)(scaleLength * ct + StartPosition), this.Height, (float)(scaleLength * ct + StartPosition), this.Height - 6);
                    // Values at or beyond MaximunValue get a tick but no label.
                    if (StartVal < this.MaximunValue)
                    {
                        if (milliSecondToolStripMenuItem.Checked == true)
                        {
                            // A label is skipped unless its x lies past the width of the unit
                            // text, which keeps the left end free for the unit drawn at the end.
                            if (scaleLength * ct + StartPosition > g.MeasureString("ms", this.Font).Width)
                            {
                                g.DrawString(AdjustScaleValue(StartVal.ToString(CultureInfo.InvariantCulture)), this.Font, StringColor,
                                 (float)(scaleLength * ct + StartPosition), this.Height - 17);
                            }
                        }
                        else if (secondToolStripMenuItem.Checked == true)
                        {
                            if (scaleLength * ct + StartPosition > g.MeasureString("sec", this.Font).Width)
                            {
                                // F3 gives three decimals, so 1500 is labelled "1.500".
                                g.DrawString(AdjustScaleValue((StartVal / 1000).ToString("F3")), this.Font, StringColor,
                             (float)(scaleLength * ct + StartPosition), this.Height - 17);
                            }
                        }
                    }
                    ct = ct + 1;
                    StartVal = StartVal + scaleValue;
                }
                // Short 4-pixel ticks step by scaleLength divided by GUIService.GetIntervalCount
                // for this scaleValue. With scaleLength 80 and a count of 4, they fall every 20
                // px. They are drawn outward from StartPosition in both directions and also land
                // on the major tick positions.
                double intervalCount = GUIService.GetIntervalCount(scaleValue);
                ct = 0;
                // Stops once the next tick would lie a full step or more left of 0, so the partial
                // interval before the first major tick is filled.
                while (StartPosition - ct * scaleLength / intervalCount > 0 - scaleLength / intervalCount)
                {  //小於0長度部分補齊
                    g.DrawLine(ScaleColor, (float)(StartPosition - ct * scaleLength / intervalCount), (float)this.Height, (float)(StartPosition - ct * scaleLength / intervalCount), (float)(this.Height - 4));
                    ct = ct + 1;
                }
                ct = 0;
                // Continues until the next tick would lie a full step or more past the right edge.
                while (StartPosition + ct * scaleLength / intervalCount < this.Width + scaleLength / intervalCount)
                {//大於右界長度補齊
                    g.DrawLine(ScaleColor, (float)(StartPosition + ct * scaleLength / intervalCount), this.Height, (float)(StartPosition + ct * scaleLength / intervalCount), this.Height - 4);
                    ct = ct + 1;
                }
            }
            else
            {
                // Zoomed out: the value per major tick grows in fixed steps as CurrentRatio falls.
                // Take ValuePerScale 10 and PixelPerScale 40. CurrentRatio 0.25 meets the 4x test,
                // so scaleval is 50 and leng is 40*5/4 = 50 px. CurrentRatio 1/64 gives scaleval
                // 1000 at 40*100/64 = 62.5 px. CurrentRatio 0.5 reaches the last case, with
                // scaleval 20 at 40 px.
                leng = PixelPerScale;
                scaleval = 0;
                if (ValuePerScale / CurrentRatio >= 64 * ValuePerScale)
                {
                    scaleval = 100 * ValuePerScale;
                    leng = leng * 100 / ((ValuePerScale / CurrentRatio) / ValuePerScale);
                }
                else if (ValuePerScale / CurrentRatio >= 32 * ValuePerScale)
                {
                    scaleval = 50 * ValuePerScale;
                    leng = leng * 50 / ((ValuePerScale / CurrentRatio) / ValuePerScale);
                }
                else if (ValuePerScale / CurrentRatio >= 16 * ValuePerScale)
                {
                    scaleval = 20 * ValuePerScale;
                    leng = leng * 20 / ((ValuePerScale / CurrentRatio) / ValuePerScale);
                }
                else if (ValuePerScale / CurrentRatio >= 8 * ValuePerScale)
                {
                    scaleval = 10 * ValuePerScale;
                    leng = leng * 10 / ((ValuePerScale / CurrentRatio) / ValuePerScale);
                }
                else if (ValuePerScale / CurrentRatio >= 4 * ValuePerScale)
                {
                    scaleval = 5 * ValuePerScale;
                    leng = leng * 5 / ((ValuePerScale / CurrentRatio) / ValuePerScale);
                }
                else
                    scaleval = ValuePerScale / CurrentRatio;

                StartVal = (int)(StartValue / scaleval) * scaleval;
                // This is the same alignment as the other branch, but in scaleval units.
                // StartValue 130 with scaleval 50 and leng 50 gives StartVal 100 and StartPosition
                // of StartOffset minus 30.
                StartPosition = StartOffset + (StartVal - StartValue) / scaleval * leng;

                while (ct * leng + StartPosition < this.Width)
                {  //依倍率繪製刻度長度及標尺數值
                    g.DrawLine(ScaleColor, (float)(leng * ct + StartPosition), this.Height, (float)(leng * ct + StartPosition), this.Height - 6);
                    if (StartVal < this.MaximunValue)
                    {
                        if (milliSecondToolStripMenuItem.Checked == true)
                        {
                            if (leng * ct + StartPosition > g.MeasureString("ms", this.Font).Width)
                            {
                                g.DrawString(AdjustScaleValue(StartVal.ToString(CultureInfo.InvariantCulture)), this.Font, StringColor,
                                    (float)(leng * ct + StartPosition), this.Height - 17);
                            }
                        }
                        else if (secondToolStripMenuItem.Checked == true)
                        {
                            if (leng * ct + StartPosition > g.MeasureString("sec", this.Font).Width)
                            {
                                g.DrawString(AdjustScaleValue((StartVal / 1000).ToString(CultureInfo.InvariantCulture)), this.Font, StringColor,
                             (float)(leng * ct + StartPosition), this.Height - 17);
                            }
                        }
                    }
                    ct = ct + 1;
                    StartVal = StartVal + scaleval;
                }
                ct = 0;
                // StartVal goes back to the aligned start because the major loop left it past the
                // right edge.
                StartVal = (int)(StartValue / scaleval) * scaleval;
                // In this branch the fill ticks also carry labels. They step by leng / ZoomRatio
                // while the value steps by scaleval / ZoomRatio. With ZoomRatio 2, leng 50 and
                // scaleval 50, they fall every 25 px and read 25 apart.
                while (StartPosition - ct * leng / this.ZoomRatio > 0 - leng / this.ZoomRatio)
                {  //小於0長度部分補齊
                    g.DrawLine(ScaleColor, (float)(StartPosition - ct * leng / this.ZoomRatio),
                        this.Height, (float)(StartPosition - ct * leng / this.ZoomRatio), (float)(this.Height - 4));
                    if (milliSecondToolStripMenuItem.Checked == true)
                    {
                        if (StartPosition - ct * leng / this.ZoomRatio > g.MeasureString("ms", this.Font).Width)
                        {
                            g.DrawString(AdjustScaleValue(StartVal.ToString(CultureInfo.InvariantCulture)), this.Font,
                                StringColor, (float)(StartPosition - ct * leng / this.ZoomRatio), this.Height - 17);
                        }
                    }
                    else if (secondToolStripMenuItem.Checked == true)
                    {
                        if (StartPosition - ct * leng / this.ZoomRatio > g.MeasureString("sec", this.Font).Width)
                        {
                            g.DrawString(AdjustScaleValue((StartVal / 1000).ToString(CultureInfo.InvariantCulture)), this.Font,
                                StringColor, (float)(StartPosition - ct * leng / this.ZoomRatio), this.Height - 17);
                        }
                    }
                    // The value falls by the same fraction of scaleval that the position moves
                    // left.
                    StartVal = StartVal - scaleval / this.ZoomRatio;
                    ct = ct + 1;
                }
                ct = 0;
                StartVal = (int)(StartValue / scaleval) * scaleval;
                // Walks right from the aligned start to one step past the right edge, labelling
                // the values as it goes.
                while (StartPosition + ct * leng / this.ZoomRatio < this.Width + leng / this.ZoomRatio)
                {
                    g.DrawLine(ScaleColor, (float)(StartPosition + ct * leng / this.ZoomRatio),
                        this.Height, (float)(StartPosition + ct * leng / this.ZoomRatio),
                        (float)(this.Height - 4));
                    if (milliSecondToolStripMenuItem.Checked == true)
                    {
                        if (StartPosition + ct * leng / this.ZoomRatio > g.MeasureString("ms", this.Font).Width)
                        {
                            g.DrawString(AdjustScaleValue(StartVal.ToString(CultureInfo.InvariantCulture)), this.Font,
                            StringColor, (float)(StartPosition + ct * leng / this.ZoomRatio), this.Height - 17);
                        }
                    }
                    else if (secondToolStripMenuItem.Checked == true)
                    {
                        if (StartPosition + ct * leng / this.ZoomRatio > g.MeasureString("sec", this.Font).Width)
                        {
                            g.DrawString(AdjustScaleValue((StartVal / 1000).ToString(CultureInfo.InvariantCulture)),
                             this.Font, StringColor, (float)(StartPosition + ct * leng / this.ZoomRatio), this.Height - 17);
                        }
                    }
                    StartVal = StartVal + scaleval / this.ZoomRatio;
                    ct = ct + 1;
                }
            }
            // The unit text is drawn last, at StartOffset, so it sits on top of any tick there.
            if (milliSecondToolStripMenuItem.Checked == true)
                g.DrawString("ms", this.Font, StringColor, (float)StartOffset, this.Height - 17);
            else if (secondToolStripMenuItem.Checked == true)
                g.DrawString("sec", this.Font, StringColor, (float)StartOffset, this.Height - 17);
        }

        /// <summary>
        /// Rebuilds the off-screen ruler and shows it. A new buffer the size of the control is
        /// allocated from the shared BufferedGraphicsManager context and drawn into; Refresh then
        /// makes OnPaint render it.
        /// </summary>
        public override void PaintScale()
        {
            // A zero width or height skips the rebuild and keeps the previous buffer, if there is
            // one.
            if (this.Width > 0 && this.Height > 0)
            {
                this.Context_HorizontalRuler = System.Drawing.BufferedGraphicsManager.Current;
                // Sets the largest size the context keeps as its reusable buffer to one pixel more
                // than the control in each direction.
                this.Context_HorizontalRuler.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
                tempGraphic = this.CreateGraphics();
                // A new buffer is allocated on every repaint, and the previous one is disposed
                // before being replaced.
                this.Bg_HorizontalRuler?.Dispose();
                // The temporary Graphics only supplies the device for the allocation; drawing goes
                // to the buffer's own Graphics.
                this.Bg_HorizontalRuler = Context_HorizontalRuler.Allocate(tempGraphic, new Rectangle(0, 0, this.Width, this.Height));
                this.DrawHorizontalRulerToBuffer(this.Bg_HorizontalRuler.Graphics);
                // Refresh paints synchronously, so the temporary Graphics is disposed only after
                // the buffer has been shown.
                this.Refresh();
                tempGraphic.Dispose();
            }
        }

        public override double PixelToScaleValue(double Offset)
        {
            return this.tempRev;
        }

        public override double ScaleValueToPixel(double Offset)
        {
            return this.tempRev;
        }

        /// <summary>
        /// Public entry point that simply runs PaintScale.
        /// </summary>
        public void Redraw()
        {
            PaintScale();
        }

        /// <summary>
        /// Copies the scale and zoom numbers from a HorizontalScale once and repaints. Colors and
        /// TimeBase are not taken from it, and later changes to the HorizontalScale need another
        /// call to show up here.
        /// </summary>
        public void LoadProperties(HorizontalScale HScale)
        {
            this.CurrentRatio = HScale.CurrentRatio;
            this.EndOffset = HScale.EndOffset;
            this.MaximunValue = HScale.MaximunValue;
            this.Pivot = HScale.Pivot;
            this.PixelPerScale = HScale.PixelPerScale;
            this.StartOffset = HScale.StartOffset;
            this.StartValue = HScale.StartValue;
            this.ValuePerScale = HScale.ValuePerScale;
            this.ZoomInLevel = HScale.ZoomInLevel;
            this.ZoomOutLevel = HScale.ZoomOutLevel;
            this.ZoomRatio = HScale.ZoomRatio;

            PaintScale();

            Ratio = ValuePerScale;
        }

        /// <summary>
        /// Drops the buffer reference so the next paint shows only the background and border. A
        /// later PaintScale, including the one run on resize, builds a new buffer.
        /// </summary>
        public void Clear()
        {
            Bg_HorizontalRuler = null;
            this.Refresh();
        }
    }
}
