using System.Windows;

namespace Quaneno.QCode.Wpf.View.PWMIO
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY7PWMIOWindow : Window
    {
        public NY7PWMIOWindow()
        {
            Title = "NY7PWMIO";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY9TPWMIOWindow : Window
    {
        public NY9TPWMIOWindow()
        {
            Title = "NY9TPWMIO";
        }
    }
}
