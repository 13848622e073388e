using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Reset
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1ResetWindow : Window
    {
        public NX1ResetWindow()
        {
            Title = "NX1Reset";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TResetWindow : Window
    {
        public NY9TResetWindow()
        {
            Title = "NY9TReset";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ResetWindow : Window
    {
        public ResetWindow()
        {
            Title = "Reset";
        }
    }
}
