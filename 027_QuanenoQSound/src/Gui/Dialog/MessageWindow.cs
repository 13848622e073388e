using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Lists the messages of a batch run: each message text with the files it concerns. The window
    /// reads the Messages of its DataContext.
    /// </summary>
    internal class MessageWindow : Window
    {
        internal MessageWindow()
        {
            Title = "Q-Sound";
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            Width = 520;
            Height = 360;

            var files = new FrameworkElementFactory(typeof(ItemsControl));
            files.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Message.FilePath)));
            files.SetValue(MarginProperty, new Thickness(16, 2, 0, 6));

            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Message.Title)));
            title.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);

            var item = new FrameworkElementFactory(typeof(StackPanel));
            item.AppendChild(title);
            item.AppendChild(files);

            var list = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = item } };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Messages"));

            var ok = new Button { Content = "OK", Width = 90, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            ok.Click += (sender, e) => Close();

            var root = new DockPanel { Margin = new Thickness(12) };
            DockPanel.SetDock(ok, Dock.Bottom);
            root.Children.Add(ok);
            root.Children.Add(new ScrollViewer { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = root;
        }
    }
}
