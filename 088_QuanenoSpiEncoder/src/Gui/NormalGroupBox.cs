using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// A group box whose frame line is drawn with LineStroke.
    /// </summary>
    public class NormalGroupBox : GroupBox
    {
        public static readonly DependencyProperty LineStrokeProperty =
            DependencyProperty.Register(nameof(LineStroke), typeof(Brush), typeof(NormalGroupBox), new PropertyMetadata(null, (d, e) => ((NormalGroupBox)d).BorderBrush = (Brush)e.NewValue));

        public Brush LineStroke
        {
            get => (Brush)GetValue(LineStrokeProperty);
            set => SetValue(LineStrokeProperty, value);
        }
    }
}
