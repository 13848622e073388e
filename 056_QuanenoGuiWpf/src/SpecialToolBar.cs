/*
 * A toolbar with a top-to-bottom white-to-silver gradient background that, on each render, hides
 * its overflow area and zeroes the main panel border's margin.
 */
namespace Quaneno.Gui.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;


    internal class SpecialToolBar : ToolBar
    {
        public SpecialToolBar()
        {
            Background = new LinearGradientBrush(Colors.White, Colors.Silver, new System.Windows.Point(0.5, 0),
                new System.Windows.Point(0.5, 1));
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // FindName returns null when the template has no part with that name, so each pattern
            // check skips that part.
            if (Template.FindName("OverflowGrid", this) is FrameworkElement overflowGrid)
                overflowGrid.Visibility = Visibility.Collapsed;

            if (Template.FindName("MainPanelBorder", this) is FrameworkElement mainPanelBorder)
                mainPanelBorder.Margin = new Thickness(0);
        }
    }
}
