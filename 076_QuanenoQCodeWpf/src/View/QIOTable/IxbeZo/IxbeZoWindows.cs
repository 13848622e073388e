/*
 * Code-behind for one dialog window; the constructor only loads its XAML layout, no handlers.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.IxbeZo
{
    /// <summary>Its layout is ConfigureWindow_IxbeZo.xaml.</summary>
    public partial class ConfigureWindow_IxbeZo : Window
    {
        public ConfigureWindow_IxbeZo()
        {
            InitializeComponent();
        }
    }
}
