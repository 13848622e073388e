using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Debounce
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY4DebounceWindow : Window
    {
        public NY4DebounceWindow()
        {
            Title = "NY4Debounce";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7DebounceWindow : Window
    {
        public NY7DebounceWindow()
        {
            Title = "NY7Debounce";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TDebounceWindow : Window
    {
        public NY9TDebounceWindow()
        {
            Title = "NY9TDebounce";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1DebounceWindow : Window
    {
        public NX1DebounceWindow()
        {
            Title = "NX1Debounce";
        }
    }
}
