using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.Matrix
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IoExpanderMatrixKeyWindow : Window
    {
        public IoExpanderMatrixKeyWindow()
        {
            Title = "Io Expander Matrix Key";
        }
    }
}
