using System.Windows;

namespace Quaneno.QCode.Wpf.View.ActionOption
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ActionWindow : Window
    {
        public ActionWindow()
        {
            Title = "Action";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1ActionWindow : Window
    {
        public NX1ActionWindow()
        {
            Title = "NX1Action";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1EFActionWindow : Window
    {
        public NX1EFActionWindow()
        {
            Title = "NX1EFAction";
        }
    }
}
