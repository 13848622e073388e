/*
 * Code-behind for five LED strip windows: the LED strip file, POV pendulum, scrolling text, single
 * string and sync play windows. Each constructor only loads its own XAML layout, and none of these
 * classes sets DialogResult or handles an event in this code.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.LEDStrip
{
    /// <summary>Its layout is LEDStripFileWindow.xaml.</summary>
    public partial class LEDStripFileWindow : Window
    {
        public LEDStripFileWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is POVPendulumWindow.xaml.</summary>
    public partial class POVPendulumWindow : Window
    {
        public POVPendulumWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is ScrollingTextWindow.xaml.</summary>
    public partial class ScrollingTextWindow : Window
    {
        public ScrollingTextWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is SingleStringWindow.xaml.</summary>
    public partial class SingleStringWindow : Window
    {
        public SingleStringWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is SyncPlayWindow.xaml.</summary>
    public partial class SyncPlayWindow : Window
    {
        public SyncPlayWindow()
        {
            InitializeComponent();
        }
    }
}
