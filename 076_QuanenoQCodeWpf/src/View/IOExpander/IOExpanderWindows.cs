using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IOExpanderWindow : Window
    {
        public IOExpanderWindow()
        {
            Title = "IOExpander";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IOExpanderWindow_IxbeZo : Window
    {
        public IOExpanderWindow_IxbeZo()
        {
            Title = "IOExpander Ixbe Zo";
        }
    }
}
