using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.FD
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class FDWindow : Window
    {
        public FDWindow()
        {
            Title = "FD";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class FDWindow_IxbeZo : Window
    {
        public FDWindow_IxbeZo()
        {
            Title = "FD Ixbe Zo";
        }
    }
}
