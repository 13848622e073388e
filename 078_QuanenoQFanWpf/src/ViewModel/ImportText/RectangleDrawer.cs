/*
 * Paints a picture as a grid with one column per resolution step and one row per LED. The black
 * background is CellSize times those counts; for example, cells of 4×6 with 120 steps and 32 LEDs
 * give 480×192. Each light point that passes the utility's check is then filled as the cell
 * rectangle for its LED and resolution step. Resolution and LED count are copied from Service at
 * each Draw, so Service must be set first.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ImportText
{
    public class RectangleDrawer
    {
        RectangleUtil Utility { get; } = new RectangleUtil();
        public PictureService Service { set; get; }
        public Size CellSize { get { return Utility.CellSize; } set { Utility.CellSize = value; } }
        public double DisplayWidth { get { return CellSize.Width * Service.Resolution; } }
        public double DisplayHeight { get { return CellSize.Height * Service.LedCount; } }

        public void Draw(DrawingContext context, PictureBase pic)
        {
            Utility.Resolution = Service.Resolution;
            Utility.LedCount = Service.LedCount;
            context.DrawRectangle(System.Windows.Media.Brushes.Black, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 0), new Rect(new Size(DisplayWidth, DisplayHeight)));
            foreach (var c in pic.LightPoints)
            {
                if (Utility.ValidCoordinate(c))
                {
                    context.DrawRectangle(new SolidColorBrush(c.Color), new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 0), Utility.GetRect(c.LED, c.Resolution));
                }
            }
        }
    }
}
