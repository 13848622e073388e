using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.DirectKey
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IoExpanderDirectKeyWindow : Window
    {
        public IoExpanderDirectKeyWindow()
        {
            Title = "Io Expander Direct Key";
        }
    }
}
