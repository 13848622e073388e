using System.Windows;

namespace Quaneno.QCode.Wpf.View.ActionOption
{
    /// <summary>Its layout is ActionWindow.xaml.</summary>
    public partial class ActionWindow : Window
    {
        public ActionWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1ActionWindow : Window
    {
        public NX1ActionWindow()
        {
            Title = "NX1Action";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1EFActionWindow : Window
    {
        public NX1EFActionWindow()
        {
            Title = "NX1EFAction";
        }
    }
}
