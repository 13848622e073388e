/*
 * Code-behind for the IR receive dialog; OK_Click confirms it by setting DialogResult to true,
 * which closes it.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IRReceive
{
    /// <summary>Its layout is IRReceiveWindow.xaml.</summary>
    public partial class IRReceiveWindow : Window
    {
        public IRReceiveWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
