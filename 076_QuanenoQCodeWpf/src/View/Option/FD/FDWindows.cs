using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.FD
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class FDWindow : Window
    {
        public FDWindow()
        {
            Title = "FD";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class FDWindow_IxbeZo : Window
    {
        public FDWindow_IxbeZo()
        {
            Title = "FD Ixbe Zo";
        }
    }
}
