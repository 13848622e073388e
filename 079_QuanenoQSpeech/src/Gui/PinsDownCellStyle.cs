using System.Windows;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Cell style of the last row under a general pin header: its bottom line is drawn in the title
    /// brush, closing the pin table (PinsRightDownCellStyle does the same under a right header).
    /// </summary>
    internal class PinsDownCellStyle : PinsGeneralCellStyle
    {
        protected override FrameworkElementFactory DownPathFrameworkElementFactor
        {
            get
            {
                var path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Shape.StrokeProperty, Settings.TitleFontBrush);
                path.SetValue(Shape.StrokeThicknessProperty, 2.0);
                var binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M0,{1} H {0}"
                };
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
    }
}
