/*
 * A Canvas that paints the Drawing of whatever DrawingVisual is assigned to it, and repaints
 * whenever that property is set to a new value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.View.PictureEditor
{
    public class LEDEditor : Canvas
    {
        public DrawingVisual DrawingVisual
        {
            get { return (DrawingVisual) GetValue(DrawingVisualProperty); }
            set { SetValue(DrawingVisualProperty, value); }
        }

        /// <summary>
        /// The default is null, so nothing extra is drawn until a visual is assigned; each change,
        /// including back to null, runs OnReDraw.
        /// </summary>
        public static readonly DependencyProperty DrawingVisualProperty =
            DependencyProperty.Register("DrawingVisual", typeof (DrawingVisual),
                typeof (LEDEditor), new PropertyMetadata(null, OnReDraw));

        private static void OnReDraw(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as LEDEditor;
            if (c != null)
            {
                // Schedules a fresh OnRender pass, which picks up the new visual.
                c.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (DrawingVisual != null)
            {
                // Only the visual's Drawing content is painted; the DrawingVisual itself is not
                // added as a child.
                dc.DrawDrawing(DrawingVisual.Drawing);
            }
            base.OnRender(dc);
        }
    }
}
