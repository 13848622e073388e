/*
 * Loads bitmaps from embedded resources, draws a grid of pin-by-step cells, and converts colours
 * between WPF and GDI+. It also renders a 137-pixel preview of a circular LED layout. ImageConfig
 * scales the unit sizes from DrawConfig into pixels within a fixed 65-pixel outer radius.
 * FillRetangle and GetPoint then turn each lit cell into a four-corner polygon placed by angle and
 * radius.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Quaneno.QFan.Wpf.Core;
namespace Quaneno.QFan.Wpf.Util
{
    class ImageUtil
    {
        public static System.Drawing.Image CreatImage(string path)
        {
            // path is a manifest resource name in the executing assembly, not a file path.
            return new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(path));
        }
        public static System.Drawing.Bitmap DrawImage(int PinCount, int Step, Func<int, int, bool> method)
        {
            // Cells are 20 pixels, and the extra 2 pixels keep the closing right and bottom border
            // lines inside the bitmap. For example, 3 pins and 4 steps give an 82 by 62 image.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap( Step * 20 + 2, 20 * PinCount + 2);

            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(image);
            for (int i = 0; i < PinCount; i++)
            {
                for (int j = 0; j < Step; j++)
                {
                    // Called with the step column first and the pin row second.
                    if (method(j,i))
                    {
                        gfx.FillRectangle(System.Drawing.Brushes.Red, j * 20, i * 20, 20, 20);
                    }
                    gfx.DrawRectangle(new System.Drawing.Pen(System.Drawing.Brushes.Black), j * 20, i * 20, 20, 20);
                }
            }
            return image;
        }
        public static Color ConvertToColor(System.Windows.Media.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Windows.Media.Color ConvertToColor(Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
        class ImageConfig
        {
            /// <summary>
            /// Scales the inner radius and the spacing by the share they take of the total radial
            /// length in units. For example, Inside 10, LEDCount 5, LEDWidth 4 and Spacing 1 give a
            /// denominator of 34, an InRadius of 650/34 ≈ 19.1 and a Spacing of ≈1.91. A zero
            /// denominator gives float infinity or NaN rather than an exception.
            /// </summary>
            public ImageConfig(DrawConfig fig)
            {
                this.Angle = fig.Angle;
                this.LEDCount = fig.LEDCount;
                this.Resolution = fig.Resolution;
                this.InRadius = (float)(OutRadius * fig.Inside) / (float)(fig.Inside + fig.LEDCount * fig.LEDWidth + (fig.LEDCount - 1) * fig.Spacing);
                this.Spacing = (float)(OutRadius * fig.Spacing) / (float)(fig.Inside + fig.LEDCount * fig.LEDWidth + (fig.LEDCount - 1) * fig.Spacing);
            }

            /// <summary>
            /// The only constructor overwrites these initializer values for LEDCount, Resolution
            /// and InRadius.
            /// </summary>
            public int LEDCount { get; } = 7;
            public int Resolution { get; } = 7;
            public int OutRadius { get { return 65; } }
            public float InRadius { get; } = 25f;
            public float CellHigh { get { return OutRadius - InRadius; } }
            public float Spacing { get; }
            public float Angle { get; }
            public System.Drawing.Point CenterPoint { get; set; }

        }
        public static System.Drawing.Bitmap DrawImage(DrawConfig fig)
        {
            Bitmap im = new Bitmap(137, 137);
            using (Graphics gr = Graphics.FromImage(im))
            {
                gr.FillRectangle(Brushes.White, 0, 0, im.Width, im.Height);
                ImageConfig arg = new ImageConfig(fig);
                // This gives the point (68,68), so the 65-pixel outer circle leaves a margin of
                // about 3 pixels.
                arg.CenterPoint = new System.Drawing.Point(im.Width / 2, im.Height / 2);
                gr.FillEllipse(Brushes.LightGray, arg.CenterPoint.X - arg.OutRadius, arg.CenterPoint.Y - arg.OutRadius, arg.OutRadius * 2, arg.OutRadius * 2);
                // The grey disc with a white inner disc on top leaves a grey ring between InRadius
                // and OutRadius.
                gr.FillEllipse(Brushes.White, arg.CenterPoint.X - arg.InRadius, arg.CenterPoint.Y - arg.InRadius, arg.InRadius * 2, arg.InRadius * 2);
                foreach (var i in fig.LightPoint)
                {
                    // Points beyond the configured LED count or angular division are skipped.
                    if (i.LED<fig.LEDCount&&i.Resolution<fig.Resolution)
                    gr.FillPolygon(new SolidBrush(ConvertToColor(i.Color)), FillRetangle(i, arg));
                }
            }
            return im;
        }
        static PointF[] FillRetangle(Coordinate Loc, ImageConfig arg)
        {
            // P1 and P3 lie on the cell's inner radius at its start and end angles. P2 and P4 lie
            // one LED further out, pulled in by the spacing.
            PointF P1 = GetPoint(Loc, arg);
            PointF P2 = GetPoint(new Coordinate() { Resolution = Loc.Resolution, LED = Loc.LED + 1 }, arg,arg.Spacing);
            PointF P3 = GetPoint(new Coordinate() { Resolution = Loc.Resolution + 1, LED = Loc.LED }, arg);
            PointF P4 = GetPoint(new Coordinate() { Resolution = Loc.Resolution+1 , LED =Loc.LED+1 }, arg, arg.Spacing);
            // The order P1, P2, P4, P3 walks around the edge, so the polygon does not cross
            // itself.
            return new PointF[] { P1, P2, P4, P3 };
        }
        static PointF GetPoint(Coordinate Loc, ImageConfig arg, float spacing=0)
        {
            // Loc.Resolution*360/arg.Resolution uses integer division before the offset in degrees
            // is added. With 7 divisions, index 1 gives 51 and index 7 gives 360. Because GDI+ y
            // grows downward, rising angles move clockwise on screen.
            var arc = Math.Cos(((Loc.Resolution * 360 / arg.Resolution) + arg.Angle) * Math.PI / 180);
            var brc = Math.Sin(((Loc.Resolution * 360 / arg.Resolution) + arg.Angle) * Math.PI / 180);

            // LEDs split CellHigh evenly by count. For example, with InRadius 19.1, CellHigh 45.9
            // and 5 LEDs, LED 2 sits at 19.1 + 18.36 ≈ 37.5 pixels.
            var r = arg.InRadius + arg.CellHigh * (Loc.LED / (float)arg.LEDCount)-spacing;
            return new PointF(arg.CenterPoint.X + (float)(r * arc), arg.CenterPoint.Y + (float)(r * brc));
        }
    }
}
