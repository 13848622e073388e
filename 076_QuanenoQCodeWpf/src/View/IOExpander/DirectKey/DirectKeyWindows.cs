using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.DirectKey
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IoExpanderDirectKeyWindow : Window
    {
        public IoExpanderDirectKeyWindow()
        {
            Title = "Io Expander Direct Key";
        }
    }
}
