using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// A hue and saturation wheel with a brightness bar beside it. The angle on the wheel is the
    /// hue (0 degrees to the right, counting anticlockwise) and the distance from the centre is the
    /// saturation; the bar gives the brightness, full at the top and black at the bottom. Each Draw
    /// paints on the graphics it is given.
    /// </summary>
    internal class HsbColorWheel
    {
        /// <summary>
        /// The number of hue steps around the rim of the painted wheel.
        /// </summary>
        const int RimSteps = 120;

        readonly Rectangle colorRectangle;
        readonly Rectangle brightnessRectangle;
        readonly Point centerPoint;
        readonly int radius;

        protected readonly Region colorRegion;
        protected readonly Region brightnessRegion;

        ColorHandler.HSV hsv = new ColorHandler.HSV(0, 0, 255);
        int brightness = 255;
        DragArea dragArea = DragArea.None;

        enum DragArea
        {
            None,
            Color,
            Brightness
        }

        public HsbColorWheel(Rectangle colorRectangle, Rectangle brightnessRectangle)
        {
            this.colorRectangle = colorRectangle;
            this.brightnessRectangle = brightnessRectangle;

            // The wheel is the largest circle centred in its rectangle.
            radius = Math.Max(1, Math.Min(colorRectangle.Width, colorRectangle.Height) / 2);
            centerPoint = new Point(colorRectangle.Left + colorRectangle.Width / 2, colorRectangle.Top + colorRectangle.Height / 2);
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(centerPoint.X - radius, centerPoint.Y - radius, radius * 2, radius * 2);
                colorRegion = new Region(path);
            }
            brightnessRegion = new Region(brightnessRectangle);
        }

        /// <summary>
        /// Raised when a drag on the wheel or the bar changes the colour.
        /// </summary>
        public event EventHandler<ColorChangedEventArgs> ColorChanged;

        /// <summary>
        /// The brightness the wheel is painted with, 0 to 255.
        /// </summary>
        public int Brightness
        {
            get => brightness;
            set => brightness = Math.Max(0, Math.Min(255, value));
        }

        public bool AllowDrawBrightness { get; set; } = true;

        public bool AllowDrawSelectedPoint { get; set; } = true;

        /// <summary>
        /// The graphics of the current Draw; null before the first one.
        /// </summary>
        public Graphics Graphics { get; private set; }

        public void Draw(Graphics g, ColorHandler.HSV hsv)
        {
            Graphics = g;
            this.hsv = hsv;
            Brightness = hsv.Value;
            UpdateDisplay();
        }

        public void Draw(Graphics g, ColorHandler.RGB rgb)
        {
            Draw(g, ColorHandler.RGBtoHSV(rgb));
        }

        /// <summary>
        /// Paints after a mouse press or drag at the point. The area the drag started in keeps
        /// taking it until SetMouseUp, so the bar follows the mouse even when it leaves the bar.
        /// </summary>
        public void Draw(Graphics g, Point mousePoint)
        {
            Graphics = g;
            if (dragArea == DragArea.None)
            {
                if (brightnessRegion.IsVisible(mousePoint))
                    dragArea = DragArea.Brightness;
                else if (colorRegion.IsVisible(mousePoint))
                    dragArea = DragArea.Color;
            }

            switch (dragArea)
            {
                case DragArea.Brightness:
                    Brightness = GetBrightness(mousePoint);
                    hsv = new ColorHandler.HSV(hsv.Hue, hsv.Saturation, Brightness);
                    OnColorChanged();
                    break;
                case DragArea.Color:
                    hsv = GetHSV(mousePoint);
                    OnColorChanged();
                    break;
            }
            UpdateDisplay();
        }

        public void SetMouseUp()
        {
            dragArea = DragArea.None;
        }

        /// <summary>
        /// The brightness the bar gives at the point's height, 0 to 255.
        /// </summary>
        public int GetBrightness(Point point)
        {
            if (brightnessRectangle.Height <= 1)
                return Brightness;
            double fraction = (double)(brightnessRectangle.Bottom - 1 - point.Y) / (brightnessRectangle.Height - 1);
            return Math.Max(0, Math.Min(255, (int)Math.Round(fraction * 255)));
        }

        protected virtual void UpdateDisplay()
        {
            DrawWheel();
            if (AllowDrawBrightness)
                DrawBrightnessBar();
            if (AllowDrawSelectedPoint)
                DrawSelectedPoint();
        }

        /// <summary>
        /// The colour at a point of the wheel with the current brightness. A point outside the
        /// wheel takes the colour on the rim in its direction.
        /// </summary>
        protected ColorHandler.HSV GetHSV(Point point)
        {
            double dx = point.X - centerPoint.X;
            double dy = centerPoint.Y - point.Y;
            double angle = Math.Atan2(dy, dx) * 180 / Math.PI;
            int hue = ((int)Math.Round(angle) % 360 + 360) % 360;
            double distance = Math.Sqrt(dx * dx + dy * dy);
            int saturation = (int)Math.Round(Math.Min(1.0, distance / radius) * 255);
            return new ColorHandler.HSV(hue, saturation, Brightness);
        }

        protected Color GetColor(Point point)
        {
            return ColorHandler.HSVtoColor(GetHSV(point));
        }

        protected Color GetColor(Point point, int brightness)
        {
            var atPoint = GetHSV(point);
            return ColorHandler.HSVtoColor(new ColorHandler.HSV(atPoint.Hue, atPoint.Saturation, brightness));
        }

        protected Point GetPoint(Color color)
        {
            return GetPoint(ColorHandler.RGBtoHSV(new ColorHandler.RGB(color.R, color.G, color.B)));
        }

        protected Point GetPoint(ColorHandler.HSV hsv)
        {
            double angle = hsv.Hue * Math.PI / 180;
            double distance = Math.Max(0, Math.Min(255, hsv.Saturation)) / 255.0 * radius;
            return new Point((int)Math.Round(centerPoint.X + distance * Math.Cos(angle)),
                             (int)Math.Round(centerPoint.Y - distance * Math.Sin(angle)));
        }

        void OnColorChanged()
        {
            ColorChanged?.Invoke(this, new ColorChangedEventArgs(new QColorWheelControlColorPointColor(hsv)));
        }

        void DrawWheel()
        {
            // The rim runs through every hue at full saturation and the centre is grey, both at
            // the current brightness, so the gradient between them gives the saturation.
            var rim = new PointF[RimSteps];
            var rimColors = new Color[RimSteps];
            for (int i = 0; i < RimSteps; i++)
            {
                double angle = i * 360.0 / RimSteps;
                double radians = angle * Math.PI / 180;
                rim[i] = new PointF((float)(centerPoint.X + radius * Math.Cos(radians)), (float)(centerPoint.Y - radius * Math.Sin(radians)));
                rimColors[i] = ColorHandler.HSVtoColor(new ColorHandler.HSV((int)Math.Round(angle), 255, Brightness));
            }
            using (var brush = new PathGradientBrush(rim))
            {
                brush.CenterPoint = centerPoint;
                brush.CenterColor = Color.FromArgb(Brightness, Brightness, Brightness);
                brush.SurroundColors = rimColors;
                Graphics.FillEllipse(brush, centerPoint.X - radius, centerPoint.Y - radius, radius * 2, radius * 2);
            }
        }

        void DrawBrightnessBar()
        {
            var top = ColorHandler.HSVtoColor(new ColorHandler.HSV(hsv.Hue, hsv.Saturation, 255));
            using (var brush = new LinearGradientBrush(brightnessRectangle, top, Color.Black, LinearGradientMode.Vertical))
            {
                Graphics.FillRectangle(brush, brightnessRectangle);
            }
            Graphics.DrawRectangle(Pens.Black, brightnessRectangle.X, brightnessRectangle.Y, brightnessRectangle.Width - 1, brightnessRectangle.Height - 1);

            // A small triangle left of the bar points at the current brightness.
            float y = brightnessRectangle.Bottom - 1 - Brightness / 255f * (brightnessRectangle.Height - 1);
            float x = brightnessRectangle.Left - 1;
            var pointer = new[] { new PointF(x, y), new PointF(x - 6, y - 4), new PointF(x - 6, y + 4) };
            Graphics.FillPolygon(Brushes.Black, pointer);
        }

        void DrawSelectedPoint()
        {
            var point = GetPoint(hsv);
            Graphics.DrawEllipse(Pens.Black, point.X - 4, point.Y - 4, 8, 8);
            Graphics.DrawEllipse(Pens.White, point.X - 3, point.Y - 3, 6, 6);
        }
    }
}
