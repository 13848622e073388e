using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.QFan.Wpf.View.ICBody
{
    /// <summary>
    /// The chip list (ICBodyViewModel): one tab a series; OK takes the chip chosen on the open
    /// tab.
    /// </summary>
    public class ICBodyWindow : DialogWindow
    {
        public ICBodyWindow()
        {
            Title = "IC Body";
            var tabs = new TabControl { Width = 640, Height = 360 };
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, "ItemSource");
            tabs.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, new Binding("SelectedTabIndex") { Mode = BindingMode.TwoWay });
            Body.Content = tabs;
            Loaded += (s, e) => (DataContext as ICBodyViewModel)?.ScrollToView();
        }
    }
}
