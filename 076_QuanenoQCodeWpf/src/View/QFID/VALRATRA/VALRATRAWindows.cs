using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.VALRATRA
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7QFIDWindow : Window
    {
        public NY7QFIDWindow()
        {
            Title = "NY7QFID";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class QFIDStateWindow : Window
    {
        public QFIDStateWindow()
        {
            Title = "QFIDState";
        }
    }
}
