using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.LVD
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class LVDWindow : Window
    {
        public LVDWindow()
        {
            Title = "LVD";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class LVDWindow_IxbeZo : Window
    {
        public LVDWindow_IxbeZo()
        {
            Title = "LVD Ixbe Zo";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class LVDWindow_NY4 : Window
    {
        public LVDWindow_NY4()
        {
            Title = "LVD NY4";
        }
    }
}
