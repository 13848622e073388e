using System.Windows;

namespace Quaneno.QCode.Wpf.View.PWMIO
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7PWMIOWindow : Window
    {
        public NY7PWMIOWindow()
        {
            Title = "NY7PWMIO";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TPWMIOWindow : Window
    {
        public NY9TPWMIOWindow()
        {
            Title = "NY9TPWMIO";
        }
    }
}
