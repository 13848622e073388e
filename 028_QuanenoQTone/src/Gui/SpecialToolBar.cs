/*
 * Tool bar with a vertical gradient background running from the Settings.WhiteBrush color at the
 * top to the Settings.TargetBrush color at the bottom. Each render hides the template's overflow
 * grid and removes the margin of its main panel border. FindName returns null for parts the
 * template lacks, and those parts are skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// SpecialToolBar.
    /// </summary>
    internal class SpecialToolBar : ToolBar
    {
        public SpecialToolBar()
        {
            Background = new LinearGradientBrush(Settings.WhiteBrush.Color, Settings.TargetBrush.Color, new Point(0.5, 0), new Point(0.5, 1));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Runs after base rendering on every render, so the template changes are applied again
            // each time the tool bar is drawn.
            base.OnRender(drawingContext);

            FrameworkElement grid = Template.FindName("OverflowGrid", this) as FrameworkElement;
            if (grid != null)
            {
                grid.Visibility = Visibility.Collapsed;
            }
            FrameworkElement border = Template.FindName("MainPanelBorder", this) as FrameworkElement;
            if (border != null)
            {
                border.Margin = new Thickness(0);
            }
        }
    }
}
