using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.IxbeZo
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IxbeZoQFIDWindow : Window
    {
        public IxbeZoQFIDWindow()
        {
            Title = "Ixbe Zo QFID";
        }
    }
}
