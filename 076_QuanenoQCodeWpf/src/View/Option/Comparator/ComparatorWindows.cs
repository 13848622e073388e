using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Comparator
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ComparatorWindow : Window
    {
        public ComparatorWindow()
        {
            Title = "Comparator";
        }
    }
}
