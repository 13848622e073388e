/*
 * Paints a picture as a ring of LEDs on a WPF DrawingContext. Each Draw first calls Initialize,
 * which copies the resolution, LED count and start angle from Service. It also rescales the
 * service's inner radius, gap and LED width from Service.OutRadius units to this drawer's
 * OutRadius. The order on screen is a black outer disc, a white inner disc, a red marker at the
 * start angle, and then each light point that the service accepts as colored geometry. Service,
 * OutRadius and Center must be set before Draw.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using System;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ImportText
{
    public class CircleDrawer
    {
        StreamGeometryUtil Utility { get; } = new StreamGeometryUtil();
        public PictureService Service { set; get; }
        public double InRadius { get { return Utility.InRadius; } }
        public double OutRadius { get { return Utility.OutRadius; } set { Utility.OutRadius = value; } }
        public int AngleRadius { get; set; }
        public System.Windows.Point Center { get { return Utility.Center; } set { Utility.Center = value; } }
        private void Initialize()
        {
            Utility.Resolution = Service.Resolution;
            Utility.LedCount = Service.LedCount;
            Utility.StartAngle = Service.Angle;
            // This is a proportional scale. With Service.OutRadius 100, Inside 20 and an OutRadius
            // of 200 here, InRadius becomes 40.
            Utility.InRadius = OutRadius * Service.Inside / Service.OutRadius;
            Utility.Spacing = OutRadius * Service.LED_Gap / Service.OutRadius;
            Utility.LedWidth = OutRadius * Service.LED_Width / Service.OutRadius;
        }
        private void DrawAngleBar(DrawingContext context)
        {
            // The marker is drawn only when AngleRadius lies outside the disc.
            if (AngleRadius > OutRadius)
            {
                // The angle is in degrees and is converted to radians. WPF's y axis points down,
                // so positive angles turn clockwise on screen.
                double x = AngleRadius * Math.Cos(Service.Angle * Math.PI / 180);
                double y = AngleRadius * Math.Sin(Service.Angle * Math.PI / 180);
                System.Windows.Point p1 = new System.Windows.Point(Center.X + x, Center.Y + y);
                // The triangle's tip is at AngleRadius and its two base corners are 10 units
                // further out at ±2 degrees, so it points at the ring.
                int r = AngleRadius + 10;
                x = r * Math.Cos((Service.Angle + 2) * Math.PI / 180);
                y = r * Math.Sin((Service.Angle + 2) * Math.PI / 180);
                System.Windows.Point p2 = new System.Windows.Point(Center.X + x, Center.Y + y);
                x = r * Math.Cos((Service.Angle - 2) * Math.PI / 180);
                y = r * Math.Sin((Service.Angle - 2) * Math.PI / 180);
                System.Windows.Point p3 = new System.Windows.Point(Center.X + x, Center.Y + y);
                context.DrawGeometry(System.Windows.Media.Brushes.Red, new System.Windows.Media.Pen(Brushes.Red, 1), Utility.GetStreamGeometry(p1, p2, p3));
            }
        }
        public void Draw(DrawingContext context, PictureBase pic)
        {
            Initialize();
            // The transparent pen with zero width means only fills are drawn, with no outlines.
            Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 0);
            context.DrawEllipse(Brushes.Black, pen, Center, OutRadius, OutRadius);
            context.DrawEllipse(Brushes.White, pen, Center, InRadius, InRadius);
            DrawAngleBar(context);
            foreach (var c in pic.LightPoints)
            {
                // Points that the service rejects are skipped.
                if (Service.ValidCoordinate(c))
                {
                    context.DrawGeometry(new SolidColorBrush(c.Color), new Pen(new SolidColorBrush(c.Color), 1), Utility.GetStreamGeometry((CoordinateBase)c));
                }
            }
        }
    }
}
