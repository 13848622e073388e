using System.Windows;

namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY5DirectWindow : Window
    {
        public NY5DirectWindow()
        {
            Title = "NY5Direct";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7DirectWindow : Window
    {
        public NY7DirectWindow()
        {
            Title = "NY7Direct";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TDirectWindow : Window
    {
        public NY9TDirectWindow()
        {
            Title = "NY9TDirect";
        }
    }
}
