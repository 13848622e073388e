using System.Windows;

namespace Quaneno.QCode.Wpf.View.Touch
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1TouchWindow : Window
    {
        public NX1TouchWindow()
        {
            Title = "NX1 Touch";
        }
    }
}
