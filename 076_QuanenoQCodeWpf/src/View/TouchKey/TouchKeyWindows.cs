using System.Windows;

namespace Quaneno.QCode.Wpf.View.TouchKey
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1TouchKeyWindow : Window
    {
        public NX1TouchKeyWindow()
        {
            Title = "NX1Touch Key";
        }
    }

    /// <summary>Its layout is TouchKeyWindow.xaml.</summary>
    public partial class TouchKeyWindow : Window
    {
        public TouchKeyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
