using System.Windows;

namespace Quaneno.QCode.Wpf.View.InterruptService
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY5InterruptServiceWindow : Window
    {
        public NY5InterruptServiceWindow()
        {
            Title = "NY5Interrupt Service";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY9InterruptServiceWindow : Window
    {
        public NY9InterruptServiceWindow()
        {
            Title = "NY9Interrupt Service";
        }
    }
}
