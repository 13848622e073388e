/*
 * Code-behind for two dialog windows that load their XAML layout and accept through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Voltage
{
    /// <summary>Its layout is NX1VoltageWindow.xaml.</summary>
    public partial class NX1VoltageWindow : Window
    {
        public NX1VoltageWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Sets DialogResult to true, which closes a window shown with ShowDialog and makes
            // that call return true.
            DialogResult = true;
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
