using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.IxbeZo
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ConfigureWindow_IxbeZo : Window
    {
        public ConfigureWindow_IxbeZo()
        {
            Title = "Configure Ixbe Zo";
        }
    }
}
