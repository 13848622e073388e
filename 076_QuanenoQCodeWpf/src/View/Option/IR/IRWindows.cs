using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.IR
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IRWindow_NX1 : Window
    {
        public IRWindow_NX1()
        {
            Title = "IR NX1";
        }
    }

    /// <summary>Its layout is IRWindow_VALRATRA.xaml.</summary>
    public partial class IRWindow_VALRATRA : Window
    {
        public IRWindow_VALRATRA()
        {
            InitializeComponent();
        }
    }
}
