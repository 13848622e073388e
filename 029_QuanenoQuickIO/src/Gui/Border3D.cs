using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// A swatch box drawn in the style of a Windows Forms border: none, a single black line, or
    /// sunken 3D (dark on the top and left edges, light on the bottom and right). Its Background
    /// fills the inside.
    /// </summary>
    public class Border3D : Control
    {
        public static DependencyProperty BorderStyleProperty =
            DependencyProperty.Register(nameof(BorderStyle), typeof(System.Windows.Forms.BorderStyle),
                typeof(Border3D), new FrameworkPropertyMetadata(System.Windows.Forms.BorderStyle.None, FrameworkPropertyMetadataOptions.AffectsRender));

        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get => (System.Windows.Forms.BorderStyle)GetValue(BorderStyleProperty);
            set => SetValue(BorderStyleProperty, value);
        }

        static Border3D()
        {
            BackgroundProperty.OverrideMetadata(typeof(Border3D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var rect = new Rect(0, 0, ActualWidth, ActualHeight);
            drawingContext.DrawRectangle(Background, null, rect);
            switch (BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.FixedSingle:
                    drawingContext.DrawRectangle(null, new Pen(Brushes.Black, 1), new Rect(0.5, 0.5, System.Math.Max(0, ActualWidth - 1), System.Math.Max(0, ActualHeight - 1)));
                    break;
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    var dark = new Pen(SystemColors.ControlDarkBrush, 1);
                    var light = new Pen(SystemColors.ControlLightLightBrush, 1);
                    drawingContext.DrawLine(dark, new Point(0.5, ActualHeight - 0.5), new Point(0.5, 0.5));
                    drawingContext.DrawLine(dark, new Point(0.5, 0.5), new Point(ActualWidth - 0.5, 0.5));
                    drawingContext.DrawLine(light, new Point(ActualWidth - 0.5, 0.5), new Point(ActualWidth - 0.5, ActualHeight - 0.5));
                    drawingContext.DrawLine(light, new Point(ActualWidth - 0.5, ActualHeight - 0.5), new Point(0.5, ActualHeight - 0.5));
                    break;
            }
        }
    }
}
