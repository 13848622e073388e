using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Voltage
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1VoltageWindow : Window
    {
        public NX1VoltageWindow()
        {
            Title = "NX1Voltage";
        }
    }

    /// <summary>Its layout is VoltageWindow.xaml.</summary>
    public partial class VoltageWindow : Window
    {
        public VoltageWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
