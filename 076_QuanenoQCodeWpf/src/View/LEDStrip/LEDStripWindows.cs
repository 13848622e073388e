using System.Windows;

namespace Quaneno.QCode.Wpf.View.LEDStrip
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class LEDStripFileWindow : Window
    {
        public LEDStripFileWindow()
        {
            Title = "LEDStrip File";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class POVPendulumWindow : Window
    {
        public POVPendulumWindow()
        {
            Title = "POVPendulum";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ScrollingTextWindow : Window
    {
        public ScrollingTextWindow()
        {
            Title = "Scrolling Text";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SingleStringWindow : Window
    {
        public SingleStringWindow()
        {
            Title = "Single String";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SyncPlayWindow : Window
    {
        public SyncPlayWindow()
        {
            Title = "Sync Play";
        }
    }
}
