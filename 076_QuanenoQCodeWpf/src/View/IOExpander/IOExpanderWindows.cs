using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IOExpanderWindow : Window
    {
        public IOExpanderWindow()
        {
            Title = "IOExpander";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IOExpanderWindow_IxbeZo : Window
    {
        public IOExpanderWindow_IxbeZo()
        {
            Title = "IOExpander Ixbe Zo";
        }
    }
}
