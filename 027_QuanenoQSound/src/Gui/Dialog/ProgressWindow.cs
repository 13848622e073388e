using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Modal progress bar of a download over a ProgressWindowViewModel; the download closes it.
    /// </summary>
    internal class ProgressWindow : Window
    {
        internal ProgressWindow()
        {
            Title = "Download";
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            var root = new StackPanel { Margin = new Thickness(20) };
            root.Children.Add(new TextBlock { Text = "Making the demo file...", Margin = new Thickness(0, 0, 0, 8) });
            var bar = new ProgressBar { Width = 342, Height = 22, Minimum = 0, Maximum = 100 };
            bar.SetBinding(RangeBase.ValueProperty, new Binding(nameof(ProgressWindowViewModel.ProgressValue)) { Mode = BindingMode.OneWay });
            root.Children.Add(bar);
            Content = root;
        }
    }
}
