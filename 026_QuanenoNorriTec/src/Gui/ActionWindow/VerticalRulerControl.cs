namespace Quaneno.NorriTec.Gui.ActionWindow {
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using Quaneno.Action.Gui.ActionComponent;
    
    /// <summary>
    /// Vertical Ruler Control
    /// </summary>
    public class VerticalRulerControl : RulerControl {

        #region local varible
        /// <summary>
        /// tempRev
        /// </summary>
        private readonly double tempRev = 0;
        #endregion

        #region property
        /// <summary>
        /// Vertical ruler property
        /// </summary>
        public VerticalScale Property { get; set; }
        #endregion

        #region local variable
        /// <summary>
        /// buffered graphics context
        /// </summary>
        private BufferedGraphicsContext Context_VerticalRuler;

        /// <summary>
        /// buffered graphics
        /// </summary>
        private BufferedGraphics Bg_VerticalRuler;

        /// <summary>
        /// scale value minimun size
        /// </summary>
        private SizeF ScaleValueMinimunSize;

        /// <summary>
        /// length
        /// </summary>
        private double leng;

        /// <summary>
        /// start val
        /// </summary>
        private double StartVal;

        /// <summary>
        /// start position
        /// </summary>
        private double StartPosition;

        /// <summary>
        /// string size
        /// </summary>
        private SizeF StringSize;

        /// <summary>
        /// draw pixel per scale
        /// </summary>
        private double DrawPixelPerScale;

        /// <summary>
        /// draw value per scale
        /// </summary>
        private double DrawValuePerScale;

        /// <summary>
        /// temp graphic
        /// </summary>
        private Graphics tempGraphic;
        #endregion

        /// <summary>
        /// Initializes a new instance of the VerticalRulerControl class
        /// </summary>
        public VerticalRulerControl() {
            // Painting is done entirely in OnPaint from a prebuilt buffer, so the WM_ERASEBKGND
            // pass is skipped to avoid flicker before the buffer is copied.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Only the face changes to Arial; the size stays whatever the inherited font had, so
            // label metrics follow the host's font size.
            this.Font = new Font("Arial", this.Font.Size);
        }

        /// <summary>
        /// Initializes a new instance of the VerticalRulerControl class
        /// </summary>
        public VerticalRulerControl(VerticalScale VScale) {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // The passed scale object is kept by reference and its start, offset and maximum are
            // overwritten, so the caller's VerticalScale sees these values too.
            this.Property = VScale;
            this.Property.StartValue = 100;
            this.Property.StartOffset = 10;
            this.Property.MaximunValue = 100;
            // Pixels per tick spread the height minus a top and bottom margin over MaximunValue /
            // ValuePerScale ticks. For example, height 220, offset 10 and 100 / 10 give 200 / 10 =
            // 20 pixels per tick. During construction Height is usually still the default, so
            // AdjustScaleFormat recomputes this on resize.
            this.Property.PixelPerScale = (this.Height - 2 * this.Property.StartOffset) / (this.Property.MaximunValue / this.Property.ValuePerScale);
            this.DrawPixelPerScale = (this.Height - 2 * this.Property.StartOffset) / (this.Property.MaximunValue / this.Property.ValuePerScale);
            // This stores the tick count (100 / 10 = 10), not a value per label; AdjustScaleFormat
            // overwrites it with a real step before anything is drawn.
            this.DrawValuePerScale = this.Property.MaximunValue / this.Property.ValuePerScale;
            this.Font = new Font("Arial", this.Font.Size);
        }

        #region override mothod
        /// <summary>
        /// the method to overide OnPaintBackground
        /// </summary>
        /// <param name="e">PaintEventArgs</param> 
        protected override void OnPaintBackground(PaintEventArgs e) {
        }

        /// <summary>
        /// the method to override OnPaint
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e) {
            // The height of "000" is cached so that AdjustScaleFormat can pick a label density
            // without its own Graphics the next time.
            this.StringSize = e.Graphics.MeasureString("000", this.Font);
            // Once PaintScale has filled the buffer, painting only copies it. Until then a plain
            // background and border are drawn so the control is never left unpainted.
            if (this.Bg_VerticalRuler != null) {
                this.Bg_VerticalRuler.Render(e.Graphics);
            } else {
                e.Graphics.FillRectangle(this.BackgroundColor, 0, 0, this.Width, this.Height);
                e.Graphics.DrawRectangle(this.MarginColor, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Adjust scale
        /// </summary>
        public void AdjustScaleFormat() {
            // This can run from OnResize before any scale is loaded; without a Property there is
            // nothing to measure.
            if (this.Property == null) {
                return;
            }
          
            // When no paint has happened yet, the label height is measured with a temporary
            // Graphics, which is disposed right away because it holds a GDI handle.
            if (this.StringSize.Height == 0) {
                Graphics graphics = this.CreateGraphics();
                this.StringSize = graphics.MeasureString("000", this.Font); 
                graphics.Dispose(); 
            }
 
            this.Property.PixelPerScale = (this.Height - 2 * this.Property.StartOffset) / (this.Property.MaximunValue / this.Property.ValuePerScale);

            // If the measured height is still zero, labels fall back to every second tick.
            if (this.StringSize.Height == 0) {
                this.DrawValuePerScale = this.Property.ValuePerScale * 2;
                this.DrawPixelPerScale = this.Property.PixelPerScale * 2;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 0.3 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale * 10;
                this.DrawPixelPerScale = this.Property.PixelPerScale * 10;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 0.8 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale * 5;
                this.DrawPixelPerScale = this.Property.PixelPerScale * 5;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 2 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale * 2;
                this.DrawPixelPerScale = this.Property.PixelPerScale * 2;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 2.8 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale / 1;
                this.DrawPixelPerScale = this.Property.PixelPerScale / 1;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 4.3 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale / 2;
                this.DrawPixelPerScale = this.Property.PixelPerScale / 2;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 8 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale / 5;
                this.DrawPixelPerScale = this.Property.PixelPerScale / 5;
            }
            else if (this.StringSize.Height * (this.Property.MaximunValue / this.Property.ValuePerScale) * 10 > this.Height) {
                this.DrawValuePerScale = this.Property.ValuePerScale / 10;
                this.DrawPixelPerScale = this.Property.PixelPerScale / 10;
            }
            else {
                // This is the same as the previous branch, so tall controls never get finer than a
                // tenth of a tick.
                this.DrawValuePerScale = this.Property.ValuePerScale / 10;
                this.DrawPixelPerScale = this.Property.PixelPerScale / 10;
            }

            // Any change in size or step rebuilds the off-screen buffer; OnPaint only copies it.
            this.PaintScale();            
        }

        /// <summary>
        /// the method to override OnResize
        /// </summary>
        /// <param name="eventargs">EventArgs</param>
        protected override void OnResize(EventArgs eventargs) {
            // Base OnResize is not called, so Resize event handlers on this control are not
            // raised. ResizeRedraw still invalidates the control.
            this.AdjustScaleFormat();
        }

        /// <summary>
        /// the method to override OnMouseEnter
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
        }
        
        /// <summary>
        /// the method to override OnMouseDown
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
        }
         
        /// <summary>
        /// the method to override OnMouseMove
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// the method to override OnMouseUp
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// the method to override OnMouseWheel
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
        }    
        #endregion

        /// <summary>
        /// Draw vertical ruler to buffer
        /// </summary>
        /// <param name="g">System.Drawing.Graphics</param>
        private void DrawVerticalRulerToBuffer(Graphics g) {
            // Everything is drawn into the buffer graphics, never to the screen, and is shown
            // later by Render in OnPaint.
            g.FillRectangle(this.BackgroundColor, 0, 0, this.Width, this.Height);
            g.DrawRectangle(this.MarginColor, 0, 0, this.Width - 1, this.Height - 1);
            this.ScaleValueMinimunSize = g.MeasureString(this.Property.MaximunValue.ToString(), this.Font);
            // leng is the pixel distance between two labels at the current zoom. For example, 40
            // px per step at CurrentRatio 1.5 gives 60 px.
            this.leng = this.DrawPixelPerScale * this.Property.CurrentRatio;
            this.StartVal = this.Property.StartValue;
            this.StartPosition = 0;
            // The ruler runs top-down from StartValue. At the maximum the first label sits right
            // at the top offset.
            if (this.Property.StartValue == this.Property.MaximunValue) {
                this.StartVal = this.Property.MaximunValue;
                this.StartPosition = 0;
            }
            else {
                // A fractional start is rounded up to the next whole value. StartPosition then
                // comes out negative by the fractional part in pixels, so labels stay aligned to
                // whole values. For example, start 95.5 with step 10 and leng 60 gives 96 and
                // (95.5-96)/10*60 = -3 px.
                if (this.Property.StartValue % 1 != 0) {
                    this.StartVal = (int)(this.Property.StartValue + 1);
                }
                else {
                    this.StartVal = (int)this.Property.StartValue;
                }
                this.StartPosition = (this.Property.StartValue - this.StartVal) / this.DrawValuePerScale * this.leng;
            }

            this.StartPosition += this.Property.StartOffset; // Adjust Start Position
            // A zero or negative spacing would make the loop below never advance, so drawing stops
            // here.
            if (this.DrawPixelPerScale <= 0) {// Half Pixel Number per Scale
                return;
            }

            if (this.leng > 0.0) {
                // From Bottom    
                while (this.StartPosition <= this.Height) {
                    // The tick is drawn as a 3 px stub on the right edge, one pixel above the
                    // label centre line.
                    g.DrawLine(this.ScaleColor, this.Width - 3, (float)this.StartPosition - 1, this.Width, (float)this.StartPosition - 1);
                    if (this.StartVal == this.Property.MaximunValue) {
                        // The 100% label uses a fixed 38 px inset instead of measuring the text.
                        g.DrawString("100%", this.Font, this.StringColor, this.Width - 38, (float)this.StartPosition - this.ScaleValueMinimunSize.Height / 2 - 1);
                    }
                    else if (this.StartVal == 0) {
                        this.ScaleValueMinimunSize = g.MeasureString(this.StartVal.ToString(), this.Font);
                        g.DrawString(this.StartVal.ToString() + "%", this.Font, this.StringColor, this.Width - this.ScaleValueMinimunSize.Width -13, (float)this.StartPosition - this.ScaleValueMinimunSize.Height / 2 - 1);
                        // 0% is the bottom of the scale, so the loop ends as soon as it is drawn,
                        // even if the height has not been filled.
                        return;
                    }
                    else {
                        this.ScaleValueMinimunSize = g.MeasureString(this.StartVal.ToString(), this.Font);
                        g.DrawString(this.StartVal.ToString() + "%", this.Font, this.StringColor, this.Width - this.ScaleValueMinimunSize.Width - 13, (float)this.StartPosition - this.ScaleValueMinimunSize.Height / 2 - 1);
                    }

                    this.StartPosition += this.leng;
                    // Values fall as positions rise, so a step that never lands exactly on 0 ends
                    // the loop only when it leaves the control height.
                    this.StartVal -= this.DrawValuePerScale;
                }
            }
        }      

        #region implement method of virtual method
        /// <summary>
        /// Paint Scale
        /// </summary>       
        public override void PaintScale() {
            // BufferedGraphics cannot allocate an empty rectangle, and a minimised or unlaid-out
            // control reports zero size.
            if (this.Width <= 0 || this.Height <= 0) {
                return;
            }
            this.Context_VerticalRuler = BufferedGraphicsManager.Current;

            // MaximumBuffer is set one pixel larger than the control so the allocation below fits
            // within the shared context's reusable buffer.
            this.Context_VerticalRuler.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            this.tempGraphic = this.CreateGraphics();
            
            // A new buffer is allocated on every repaint and the previous Bg_VerticalRuler is
            // disposed before it is replaced.
            if (this.Bg_VerticalRuler != null) {
                this.Bg_VerticalRuler.Dispose();
            }
            this.Bg_VerticalRuler = this.Context_VerticalRuler.Allocate(this.tempGraphic, new Rectangle(0, 0, this.Width, this.Height));
            this.DrawVerticalRulerToBuffer(this.Bg_VerticalRuler.Graphics);

            // Refresh paints synchronously, so OnPaint copies the new buffer before the temporary
            // Graphics is disposed.
            this.Refresh();
            this.tempGraphic.Dispose();
        }
        
        /// <summary>
        /// Pixel To Scale Value
        /// </summary>
        /// <param name="Offset">Offset</param>
        /// <returns>tempRev</returns>
        public override double PixelToScaleValue(double Offset) {
            return this.tempRev;
        }

        /// <summary>
        /// Scale Value To Pixel
        /// </summary>
        /// <param name="Offset">Offset</param>
        /// <returns>tempRev</returns>
        public override double ScaleValueToPixel(double Offset) {
            return this.tempRev;
        }

        /// <summary>
        /// Load Properties
        /// </summary>
        /// <param name="VScale">VerticalScale</param>
        public void LoadProperties(VerticalScale VScale) {
            // Replacing the scale object takes effect at once; the step is recomputed here, so
            // DrawPixelPerScale and DrawValuePerScale follow the new scale right away.
            this.Property = VScale;
            this.AdjustScaleFormat();
        }
        #endregion
    }

    /// <summary>
    /// Vertical Scale
    /// </summary>
    public class VerticalScale : IPaintScaleProperty, IScale, IZoomRatio {

        #region properties
        /// <summary>
        /// Gets or sets the ZoomInLevel of Scale
        /// </summary>
        public int ZoomInLevel { get; set; }

        /// <summary>
        /// Gets or sets StartValue 
        /// </summary>
        public double StartValue { get; set; } = 100;

        /// <summary>
        /// Gets or sets a value indicating whether the ValuePerScale of Scale
        /// </summary>
        public double ValuePerScale { get; set; } = 10;

        /// <summary>
        /// Gets or sets a value indicating whether the MaximunValue of Scale
        /// </summary>
        public double MaximunValue { get; set; } = 100;

        /// <summary>
        /// Gets or sets a value indicating whether the PixelPerScale of Scale
        /// </summary>
        public double PixelPerScale { get; set; } = 10;

        /// <summary>
        /// Gets or sets the StartOffset of Scale
        /// </summary>
        public double StartOffset { get; set; } = 10;

        /// <summary>
        /// Gets or sets the EndOffset of Scale
        /// </summary>
        public double EndOffset { get; set; } = 10;

        /// <summary>
        /// Gets or sets a value indicating whether the Pivot of Scale
        /// </summary>
        public double Pivot { get; set; } = 50;
        #endregion

        #region IZoomRatio
        /// <summary>
        /// Gets or sets a value indicating whether the ZoomRatio of Scale
        /// </summary>
        public double ZoomRatio { get; set; } = 2;

        /// <summary>
        /// Gets or sets a value indicating whether the CurrentRatio of Scale
        /// </summary>
        public double CurrentRatio { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether the ZoomOutLevel of Scale
        /// </summary>
        public int ZoomOutLevel { get; set; } = 4;

        /// <summary>
        /// Gets or sets a value indicating whether the TimeBase of Scale
        /// </summary>
        public double TimeBase { get; set; } = 7.8125;
        #endregion
    }
}
