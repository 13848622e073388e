using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.VALRATRA
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY7QFIDWindow : Window
    {
        public NY7QFIDWindow()
        {
            Title = "NY7QFID";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class QFIDStateWindow : Window
    {
        public QFIDStateWindow()
        {
            Title = "QFIDState";
        }
    }
}
