using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.IR
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IRWindow_NX1 : Window
    {
        public IRWindow_NX1()
        {
            Title = "IR NX1";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IRWindow_VALRATRA : Window
    {
        public IRWindow_VALRATRA()
        {
            Title = "IR VALRATRA";
        }
    }
}
