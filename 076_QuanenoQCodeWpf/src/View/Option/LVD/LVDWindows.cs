/*
 * Code-behind for three dialog windows. Each constructor only loads its XAML layout, and no event
 * handler is defined here.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.LVD
{
    /// <summary>Its layout is LVDWindow.xaml.</summary>
    public partial class LVDWindow : Window
    {
        public LVDWindow()
        {
            // InitializeComponent builds the window from its XAML, so it must run before any named
            // element is used.
            InitializeComponent();
        }
    }

    /// <summary>Its layout is LVDWindow_IxbeZo.xaml.</summary>
    public partial class LVDWindow_IxbeZo : Window
    {
        public LVDWindow_IxbeZo()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is LVDWindow_NY4.xaml.</summary>
    public partial class LVDWindow_NY4 : Window
    {
        public LVDWindow_NY4()
        {
            InitializeComponent();
        }
    }
}
