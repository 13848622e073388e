using System.Drawing;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.Action.Gui.ItemViewComponent
{
    /// <summary>
    /// One pin in the pins manager: its name, and its gamma curve drawn small in the pin's colour.
    /// </summary>
    public class PinItem : ViewItem
    {
        public Color LineColor { get; set; } = Color.Black;

        public PathCurve Curve { get; set; }

        public override void Paint()
        {
            base.Paint();
            if (graphic == null || Curve == null || Curve.PathDots.Count < 2)
            {
                return;
            }

            // The curve spans 0..100 on both axes and is drawn over the whole box, inside the pads,
            // with the level going up.
            float left = location.X + pads.Left;
            float top = location.Y + pads.Top;
            float width = size.Width - pads.Horizontal;
            float height = size.Height - pads.Vertical;
            var points = new PointF[Curve.PathDots.Count];
            for (int i = 0; i < points.Length; i++)
            {
                var dot = Curve.PathDots[i];
                points[i] = new PointF(left + (float)(dot.Abscissa / 100 * width), top + height - (float)(dot.Ordinate / 100 * height));
            }
            using (var pen = new Pen(LineColor))
            {
                graphic.DrawLines(pen, points);
            }
        }
    }
}
