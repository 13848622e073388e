using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RFC.NX1
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class RFCWindow_NX1 : Window
    {
        public RFCWindow_NX1()
        {
            Title = "RFC NX1";
        }
    }
}
