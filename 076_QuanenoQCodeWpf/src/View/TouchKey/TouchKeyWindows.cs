using System.Windows;

namespace Quaneno.QCode.Wpf.View.TouchKey
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1TouchKeyWindow : Window
    {
        public NX1TouchKeyWindow()
        {
            Title = "NX1Touch Key";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class TouchKeyWindow : Window
    {
        public TouchKeyWindow()
        {
            Title = "Touch Key";
        }
    }
}
