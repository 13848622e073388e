using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ISP
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ISPWindow : Window
    {
        public ISPWindow()
        {
            Title = "ISP";
        }
    }
}
