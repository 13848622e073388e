/*
 * Selected, enabled left cells get a vertical gradient from white at the top to yellow at the
 * bottom instead of the settings brush, because the LeftCellStyle constructor reads this
 * overridden property for that trigger.
 */
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class FullRowLeftCellStyle : LeftCellStyle
    {
        protected override LinearGradientBrush CellBackgroundBrush =>
            new LinearGradientBrush(new GradientStopCollection()
            {
                new GradientStop(Colors.White, 0),
                new GradientStop(Colors.Yellow, 1),
            }, new Point(0.5, 0), new Point(0.5, 1));
    }
}
