using System.Windows;

namespace Quaneno.QCode.Wpf.View.LEDStrip
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class LEDStripFileWindow : Window
    {
        public LEDStripFileWindow()
        {
            Title = "LEDStrip File";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class POVPendulumWindow : Window
    {
        public POVPendulumWindow()
        {
            Title = "POVPendulum";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ScrollingTextWindow : Window
    {
        public ScrollingTextWindow()
        {
            Title = "Scrolling Text";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SingleStringWindow : Window
    {
        public SingleStringWindow()
        {
            Title = "Single String";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SyncPlayWindow : Window
    {
        public SyncPlayWindow()
        {
            Title = "Sync Play";
        }
    }
}
