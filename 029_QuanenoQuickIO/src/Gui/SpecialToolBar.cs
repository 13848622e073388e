/*
 * Toolbar painted with a top-to-bottom gradient from the settings' white colour to the target
 * colour. On every render it hides its overflow area and removes the margin of its main panel
 * border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class SpecialToolBar : System.Windows.Controls.ToolBar
    {
        public SpecialToolBar()
        {
            Background = new LinearGradientBrush(Settings.WhiteBrush.Color, Settings.TargetBrush.Color, new Point(0.5, 0.0), new Point(0.5, 1.0));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Template parts are looked up by name and skipped if they are absent.
            if (Template.FindName("OverflowGrid", this) is FrameworkElement overflowGrid)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            if (Template.FindName("MainPanelBorder", this) is FrameworkElement mainPanelBorder)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }
    }
}
