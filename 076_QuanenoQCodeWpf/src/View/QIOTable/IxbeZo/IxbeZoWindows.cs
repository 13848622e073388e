using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.IxbeZo
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ConfigureWindow_IxbeZo : Window
    {
        public ConfigureWindow_IxbeZo()
        {
            Title = "Configure Ixbe Zo";
        }
    }
}
