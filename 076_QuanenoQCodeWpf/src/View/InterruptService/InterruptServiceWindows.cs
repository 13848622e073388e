using System.Windows;

namespace Quaneno.QCode.Wpf.View.InterruptService
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY5InterruptServiceWindow : Window
    {
        public NY5InterruptServiceWindow()
        {
            Title = "NY5Interrupt Service";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9InterruptServiceWindow : Window
    {
        public NY9InterruptServiceWindow()
        {
            Title = "NY9Interrupt Service";
        }
    }
}
