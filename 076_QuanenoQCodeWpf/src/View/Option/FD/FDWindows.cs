/*
 * Code-behind for the FD window and its IxbeZo variant; each constructor only loads its own XAML
 * layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.FD
{
    /// <summary>Its layout is FDWindow.xaml.</summary>
    public partial class FDWindow : Window
    {
        public FDWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is FDWindow_IxbeZo.xaml.</summary>
    public partial class FDWindow_IxbeZo : Window
    {
        public FDWindow_IxbeZo()
        {
            InitializeComponent();
        }
    }
}
