/*
 * Code-behind for a dialog window: its constructor loads the XAML, and OK_Click accepts the window
 * by setting DialogResult to true.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SerialControl
{
    /// <summary>Its layout is SerialControlWindow.xaml.</summary>
    public partial class SerialControlWindow : Window
    {
        public SerialControlWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
