using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Quaneno.QFan.Wpf.View.Percentage
{
    /// <summary>
    /// The progress of a long work (a PercentageViewModel): a bar from 0 to 100, closed by the
    /// work when it ends.
    /// </summary>
    public class PercentageWindow : Window
    {
        public PercentageWindow()
        {
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            SetBinding(TitleProperty, "Title");

            var bar = new ProgressBar { Minimum = 0, Maximum = 100, Height = 20, Margin = new Thickness(12) };
            bar.SetBinding(RangeBase.ValueProperty, new Binding("Value") { Mode = BindingMode.OneWay });
            Content = bar;
        }
    }
}
