/*
 * Code-behind for the input voltage dialog; OK_Click confirms it by setting DialogResult to true,
 * which closes it.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.InputVoltage
{
    /// <summary>Its layout is InputVoltageWindow.xaml.</summary>
    public partial class InputVoltageWindow : Window
    {
        public InputVoltageWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
