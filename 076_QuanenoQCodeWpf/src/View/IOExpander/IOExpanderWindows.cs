/*
 * Code-behind for the IO expander window and its IxbeZo variant; each constructor only loads its
 * own XAML layout, and neither has handlers here.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander
{
    /// <summary>Its layout is IOExpanderWindow.xaml.</summary>
    public partial class IOExpanderWindow : Window
    {
        public IOExpanderWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is IOExpanderWindow_IxbeZo.xaml.</summary>
    public partial class IOExpanderWindow_IxbeZo : Window
    {
        public IOExpanderWindow_IxbeZo()
        {
            InitializeComponent();
        }
    }
}
