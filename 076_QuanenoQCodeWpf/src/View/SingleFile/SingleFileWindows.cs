/*
 * Code-behind for a dialog window: the constructor loads its XAML, and OK_Click sets DialogResult
 * to true to accept.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.SingleFile
{
    /// <summary>Its layout is SingleFileWindow.xaml.</summary>
    public partial class SingleFileWindow : Window
    {
        public SingleFileWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
