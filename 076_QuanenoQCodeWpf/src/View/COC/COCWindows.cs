using System.Windows;

namespace Quaneno.QCode.Wpf.View.COC
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class COCWindow : Window
    {
        public COCWindow()
        {
            Title = "COC";
        }
    }
}
