using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.IxbeZo
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IxbeZoQFIDWindow : Window
    {
        public IxbeZoQFIDWindow()
        {
            Title = "Ixbe Zo QFID";
        }
    }
}
