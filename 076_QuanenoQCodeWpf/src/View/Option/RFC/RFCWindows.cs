/*
 * Code-behind for a dialog window that loads its XAML and whose OK_Click accepts it by setting
 * DialogResult.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RFC
{
    /// <summary>Its layout is RFCWindow.xaml.</summary>
    public partial class RFCWindow : Window
    {
        public RFCWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
