using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.NX1
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1QFIDStateWindow : Window
    {
        public NX1QFIDStateWindow()
        {
            Title = "NX1QFIDState";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class QFIDWindow : Window
    {
        public QFIDWindow()
        {
            Title = "QFID";
        }
    }
}
