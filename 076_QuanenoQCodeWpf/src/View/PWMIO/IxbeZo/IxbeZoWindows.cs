using System.Windows;

namespace Quaneno.QCode.Wpf.View.PWMIO.IxbeZo
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ConfigureWindow : Window
    {
        public ConfigureWindow()
        {
            Title = "Configure";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class PWMIOWindow : Window
    {
        public PWMIOWindow()
        {
            Title = "PWMIO";
        }
    }
}
