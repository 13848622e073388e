using System.Windows;

namespace Quaneno.QCode.Wpf.View.Record
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class RecordWindow_NX1 : Window
    {
        public RecordWindow_NX1()
        {
            Title = "Record NX1";
        }
    }
}
