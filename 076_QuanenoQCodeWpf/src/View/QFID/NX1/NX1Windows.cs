using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.NX1
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1QFIDStateWindow : Window
    {
        public NX1QFIDStateWindow()
        {
            Title = "NX1QFIDState";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class QFIDWindow : Window
    {
        public QFIDWindow()
        {
            Title = "QFID";
        }
    }
}
