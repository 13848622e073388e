using System.Windows;

namespace Quaneno.QCode.Wpf.View.Record
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class RecordWindow_NX1 : Window
    {
        public RecordWindow_NX1()
        {
            Title = "Record NX1";
        }
    }
}
