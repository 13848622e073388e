using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.NX1
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ConfigureWindow : Window
    {
        public ConfigureWindow()
        {
            Title = "Configure";
        }
    }

    /// <summary>Its layout is QIOWindow.xaml.</summary>
    public partial class QIOWindow : Window
    {
        public QIOWindow()
        {
            InitializeComponent();
        }
    }
}
