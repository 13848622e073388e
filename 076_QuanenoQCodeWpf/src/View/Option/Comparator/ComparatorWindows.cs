using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Comparator
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ComparatorWindow : Window
    {
        public ComparatorWindow()
        {
            Title = "Comparator";
        }
    }
}
