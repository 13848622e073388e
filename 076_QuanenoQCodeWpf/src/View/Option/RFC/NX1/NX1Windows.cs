/*
 * Code-behind for a dialog window: the constructor loads its XAML, and OK_Click closes it with a
 * true dialog result.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RFC.NX1
{
    /// <summary>Its layout is RFCWindow_NX1.xaml.</summary>
    public partial class RFCWindow_NX1 : Window
    {
        public RFCWindow_NX1()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
